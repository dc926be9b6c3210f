using System;
using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;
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
        Assert.DoesNotContain(Lines, line => line.StartsWith("Exception"));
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

    // A fresh account registered and logged in, in LobbyScene.
    protected string Login()
    {
        string account = "u" + Guid.NewGuid().ToString("N").Substring(0, 12);
        Run("type playerAccountInputField " + account, "type playerPasswordInputField pw", "click Register", "click Login", "wait 3");
        return account;
    }
}
