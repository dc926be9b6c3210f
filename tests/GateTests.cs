/*
 * Drives gatekeeper matches end to end. In the first test the AI gate is cut to 1 hp and a Railgun
 * shot opens it. A ship standing near the open gate is then listed, a printed countdown runs to
 * zero and the winner is announced. The room then reloads and the account's five recent scores
 * shift to take the new score. The second test leaves the AI gate running: it turns its aim but
 * holds fire while the ship is far, then targets the ship once it is 10 away.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;

public class GateTests : HostTest
{
    // The gate falls to a Railgun bullet fired from 8 away, outside its warning range.
    void OpenGate()
    {
        Ship.transform.position = new Vector3(8, 0);
        // Hp 1 means the single Railgun hit, which takes 1 hp elsewhere (100 to 99), brings the
        // gate to zero.
        AI.selfCharacterController.hp = 1;
        Vector3 slot = Host.Find("SkillInputButton1").transform.position;
        Run("down Railgun(Clone)", $"drag Railgun(Clone) {slot.x} {slot.y}", $"up Railgun(Clone) {slot.x} {slot.y}");
        // Dragging to (860, 540), 100 pixels left of the (960, 540) centre, aims the shot left,
        // toward the gate at the origin.
        Run("down SkillInputButton1", "drag SkillInputButton1 860 540", "up SkillInputButton1", "wait 1");
    }

    [Fact]
    public void GateOpensListsWinnersAndScoresThem()
    {
        string account = Login();
        // Seeding the recent scores with 1 to 5 makes the shift after the match visible.
        Sql("update user set recentScore1=1, recentScore2=2, recentScore3=3, recentScore4=4, recentScore5=5 where account=@p0", account);
        Run("type inputRoomName " + account, "click CreateRoom");
        // No join button is clicked because the room already exists, and the AI's animator is
        // stopped.
        Match(null, ai: false);
        OpenGate();
        var gate = (GatekeeperController)AI.selfCharacterController;
        Assert.True(gate.characterAnimator.GetBool("Is_open"));
        Assert.False(gate.isControl);
        Assert.Empty(gate.closePlayerList);

        // At 3 from the open gate the ship counts as close; the next ten seconds list it and print
        // one notice a second, from 10 down to 0.
        Ship.transform.position = new Vector3(3, 0);
        Run("wait 10");
        Assert.Equal(new object[] { PhotonNetwork.LocalPlayer }, gate.closePlayerList);
        for (int i = 10; i >= 0; i--) Assert.True(Printed("noticeText: 宇宙橋將於" + i + "秒後關閉"));
        Run("wait 1");
        Assert.True(Printed("noticeText: 獲勝者:\n玩家:" + account + "\n"));
        Run("wait 3");
        // RoomScene is printed once on creating the room and once more when it reloads after the
        // win.
        Assert.Equal(2, Lines.Count(l => l == "Scene: RoomScene"));
        // The new score 20 takes first place, the old 1 to 4 move down one and 5 drops out.
        Assert.Equal("20 1 2 3 4", Sql("select concat_ws(' ', recentScore1, recentScore2, recentScore3, recentScore4, recentScore5) from user where account=@p0", account));

        Match(null, ai: false);
        OpenGate();
        Assert.True(AI.selfCharacterController.characterAnimator.GetBool("Is_open"));
        Ship.transform.position = new Vector3(3, 0);
        // Fourteen seconds cover the countdown, the winner notice and the reload together.
        Run("wait 14");
        Assert.Equal("20 20 1 2 3", Sql("select concat_ws(' ', recentScore1, recentScore2, recentScore3, recentScore4, recentScore5) from user where account=@p0", account));
    }

    [Fact]
    public void AIGateIdlesThenAttacksWhatItFinds()
    {
        Match();
        // At (45, 45) the gate turns its aim within 3 s but picks no target, fires nothing and
        // develops nothing.
        Ship.transform.position = new Vector3(45, 45);
        Run("wait 0.1");
        Vector3 aim = AI.selfCharacterController.attackDirectionObject.transform.right;
        float hp = Ship.hp;
        Run("wait 3");
        Assert.NotEqual(aim, AI.selfCharacterController.attackDirectionObject.transform.right);
        Assert.Null(AI.aiController.targetCharacter);
        Assert.DoesNotContain(Object.FindObjectsOfType<BulletController>(), b => b.selfPlayer.Equals("AIplayer:0"));
        Assert.Empty(AI.selfTechnologyTree.developedTechnologyList);

        Ship.transform.position = new Vector3(10, 0);
        Run("wait 4");
        Assert.Same(Ship, AI.aiController.targetCharacter);
        Assert.True(Ship.hp < hp);
        Assert.NotEmpty(AI.selfTechnologyTree.developedTechnologyList);
        Assert.False(AI.playerAnimator.GetBool("Is_foundTarget"));
    }
}
