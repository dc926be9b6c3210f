/*
 * Drives the start scene with scripted UI steps through Run, then checks the effects through
 * printed tip text, SQL queries on the user table, Photon connection state and the active scene
 * name. Accounts come from NewAccount or Login in HostTest.
 */
using System.Linq;
using Photon.Pun;
using Xunit;

public class StartSceneTests : HostTest
{
    [Fact]
    public void RegisterAddsAccountWithZeroScores()
    {
        string account = NewAccount();
        Run("type playerAccountInputField " + account, "type playerPasswordInputField pw", "click Register");
        Assert.True(Printed("actionTipsText: sucess to create account:" + account));
        Assert.Equal(0L, System.Convert.ToInt64(Sql("select recentScore1+recentScore2+recentScore3+recentScore4+recentScore5 from user where account=@p0", account)));
        // The stored password must be exactly 64 lowercase hex characters, so the typed "pw" is
        // never stored as typed.
        Assert.Matches("^[0-9a-f]{64}$", (string)Sql("select password from user where account=@p0", account));
    }

    [Fact]
    public void RegisterRefusesEmptyFieldsAndTakenAccount()
    {
        string account = NewAccount();
        // Only the account is typed, so the empty-password check must stop registration before any
        // row is written.
        Run("type playerAccountInputField " + account, "click Register");
        Assert.True(Printed("actionTipsText: Account or password cannot be empty!"));
        Assert.Null(Sql("select id from user where account=@p0", account));

        // Register runs twice with the same account, but the count below must stay 1.
        Run("type playerPasswordInputField pw", "click Register", "click Register");
        Assert.Equal(1L, Sql("select count(*) from user where account=@p0", account));
        Assert.True(Printed("actionTipsText: 無法連結資料庫!"));
    }

    [Fact]
    public void LoginJoinsLobbyAndLoadsLobbyScene()
    {
        string account = Login();
        Assert.Equal(account, PhotonNetwork.LocalPlayer.NickName);
        Assert.True(PhotonNetwork.IsConnected && PhotonNetwork.InLobby);
        Assert.Equal("LobbyScene", UnityEngine.Engine.SceneName);
    }

    [Fact]
    public void LoginWithWrongPasswordStays()
    {
        string account = Login();
        foreach (string password in new[] { "wrong", "PW" })
        {
            // Restarting is needed because Login left LobbyScene loaded.
            Host.Start();
            // The wait gives a failed login time to act before the scene and connection are
            // checked.
            Run("type playerAccountInputField " + account, "type playerPasswordInputField " + password, "click Login", "wait 3");
            Assert.Equal("StartScene", UnityEngine.Engine.SceneName);
            Assert.False(PhotonNetwork.IsConnected);
        }
        // The tip must appear once per wrong password.
        Assert.Equal(2, Lines.Count(line => line == "actionTipsText: Account or password is incorrect!"));
    }
}
