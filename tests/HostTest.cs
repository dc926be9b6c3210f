using System;
using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;
using Photon.Pun;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the host afresh, drives it with typed commands and fails when the run printed an exception.
public abstract class HostTest : IDisposable
{
    protected readonly List<string> Lines = new List<string>();

    protected HostTest()
    {
        Engine.Output = Lines.Add;
        UnityEngine.Random.InitState(7);
        Host.Start();
    }

    public void Dispose()
    {
        string exception = Lines.FirstOrDefault(line => line.StartsWith("Exception"));
        if (exception != null) throw new Exception(exception);
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands) Host.Run(command);
    }

    protected bool Printed(string line) => Lines.Contains(line);

    protected static T Find<T>(string name) => Host.Find(name).GetComponent<T>();

    protected static object Sql(string query, params object[] args)
    {
        using (MySqlConnection connection = Tool.CreateMysqlConnection())
        {
            connection.Open();
            var command = new MySqlCommand(query, connection);
            for (int i = 0; i < args.Length; i++) command.Parameters.AddWithValue("p" + i, args[i]);
            return command.ExecuteScalar();
        }
    }

    protected static PlayerController Me => PlayerController.playerPair[PhotonNetwork.LocalPlayer];
    protected static PlayerController AI => PlayerController.playerPair["AIplayer:0"];
    protected static CharacterController Ship => Me.selfCharacterController;
    protected static PlanetController[] Planets => UnityEngine.Object.FindObjectsOfType<PlanetController>();

    // Joins the test room and lets the match begin; the AI player runs unless a test stops it.
    protected void Match(string join = "JoinTestAsMothership", bool ai = true)
    {
        if (join != null) Run("click " + join);
        for (int i = 0; i < 250; i++)
        {
            Run("wait 0.02");
            if (!ai && PlayerController.playerPair.ContainsKey("AIplayer:0")) AI.playerAnimator.enabled = false;
        }
    }

    // Puts the ship on a free planet, as flying there would, and lets a frame run.
    protected PlanetController Land(Func<PlanetController, bool> where = null)
    {
        PlanetController planet = Planets.First(p => p is SolidPlanetController && p.ownerPlayer.Equals("Local") && (where == null || where(p)));
        Ship.transform.position = planet.transform.position;
        Run("wait 0.04");
        return planet;
    }

    // A name no run has used.
    protected static string NewAccount() => "u" + Guid.NewGuid().ToString("N").Substring(0, 12);

    // A fresh account registered and logged in, in LobbyScene.
    protected string Login()
    {
        string account = NewAccount();
        Run("type playerAccountInputField " + account, "type playerPasswordInputField pw", "click Register", "click Login", "wait 3");
        return account;
    }
}
