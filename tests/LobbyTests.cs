/*
 * Checks the lobby: the score shown after login is the sum of the recent scores, and without a
 * connection it falls back to the start scene. Creating a room joins it as master, and the room
 * list shows only rooms with players and joins the one clicked.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using TMPro;
using Xunit;

public class LobbyTests : HostTest
{
    [Fact]
    public void LobbyShowsRecentScoreSum()
    {
        string account = Login();
        Assert.True(Printed("score: 0"));
        // With 20 and 10 set and the rest still 0, the lobby should show 20 + 10 = 30.
        Sql("update user set recentScore1=20, recentScore3=10 where account=@p0", account);
        // Restarting the host and logging in again makes the lobby read the updated scores.
        Host.Start();
        Run("type playerAccountInputField " + account, "type playerPasswordInputField pw", "click Login", "wait 3");
        Assert.Equal("30", Find<TMP_Text>("score").text);
    }

    [Fact]
    public void LobbyWithoutConnectionGoesBackToStart()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("LobbyScene");
        Run("wait 0.1");
        Assert.Equal("StartScene", Engine.SceneName);
    }

    [Fact]
    public void CreateRoomJoinsAndLoadsRoomScene()
    {
        Login();
        Run("type inputRoomName r1", "click CreateRoom", "wait 1");
        Assert.Equal("r1", PhotonNetwork.CurrentRoom.Name);
        Assert.True(PhotonNetwork.IsMasterClient);
        Assert.True(Printed("Scene: RoomScene"));
        Assert.False(Printed("Text: r1"));
    }

    [Fact]
    public void RoomListShowsRoomsWithPlayersAndJoins()
    {
        Run("room empty", "room busy erin");
        Login();
        Run("room late finn", "wait 0.1", "click Refresh", "wait 0.1");
        GameObject[] buttons = GameObject.FindGameObjectsWithTag("room");
        Assert.Equal(new[] { "busy", "late" }, buttons.Select(b => b.name));
        // Room buttons stack 60 units apart, and the empty room gets none.
        Assert.Equal(60f, buttons[0].transform.position.y - buttons[1].transform.position.y, 3);

        Run("click late", "wait 0.1");
        Assert.Equal("late", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal("RoomScene", Engine.SceneName);
    }
}
