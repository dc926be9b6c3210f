using Photon.Pun;
using Xunit;

public class StartSceneTests : HostTest
{
    [Fact]
    public void RegisterAddsAccountWithZeroScores()
    {
        Run("type playerAccountInputField alice", "type playerPasswordInputField pw");
        Sql("delete from user where account='alice'");
        Run("click Register");
        Assert.True(Printed("actionTipsText: sucess to create account:alice"));
        Assert.Equal(0L, System.Convert.ToInt64(Sql("select recentScore1+recentScore2+recentScore3+recentScore4+recentScore5 from user where account='alice'")));
    }

    [Fact]
    public void RegisterRefusesEmptyFieldsAndTakenAccount()
    {
        Run("type playerAccountInputField bob", "click Register");
        Assert.True(Printed("actionTipsText: Account or password cannot be empty!"));
        Assert.Null(Sql("select id from user where account='bob'"));

        Run("type playerPasswordInputField pw", "click Register", "click Register");
        Assert.Equal(1L, Sql("select count(*) from user where account='bob'"));
        Assert.True(Printed("actionTipsText: 無法連結資料庫!"));
        Sql("delete from user where account='bob'");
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
        Host.Start();
        Run("type playerAccountInputField " + account, "type playerPasswordInputField wrong", "click Login", "wait 3");
        Assert.True(Printed("actionTipsText: Account or password is incorrect!"));
        Assert.Equal("StartScene", UnityEngine.Engine.SceneName);
        Assert.False(PhotonNetwork.IsConnected);
    }
}
