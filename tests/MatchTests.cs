/*
 * Runs full matches through the host and checks one rule per test. These cover how each join
 * button sets up the ship, home planet, map and AI gate, and how moving, the joystick and camera
 * panning respond. They also cover how touching planets discovers them, how ownership follows
 * power and how the home planet mines. The rest covers notices, restart, a mothership's death and
 * animator state callbacks.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using TMPro;
using Xunit;

public class MatchTests : HostTest
{
    [Fact]
    public void JoinTestAsMothershipStartsMatchWithHomePlanet()
    {
        Match();
        Assert.Matches(@"^Player:\d{4}$", PhotonNetwork.LocalPlayer.NickName);
        Assert.Equal("Test", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal("RoomScene", Engine.SceneName);
        Assert.IsType<MothershipController>(Ship);
        PlanetController home = Planets.Single(p => p.ownerPlayer == PhotonNetwork.LocalPlayer);
        Assert.Equal(1000, home.ownerPowerNumber[PhotonNetwork.LocalPlayer]);
        Assert.Equal(Ship.transform.position, home.transform.position);
        Assert.True(home.planetAnimator.GetBool("CoexistMode"));
    }

    [Fact]
    public void MatchStartBuildsMapPlanetsAndAIGate()
    {
        Match();
        foreach (string side in new[] { "bottom", "top", "left", "right" }) Host.Find(side + "Boundary");
        // Every planet with a positive ID appears once, numbered 1 to 13; planets with ID 0 fall
        // outside this check.
        Assert.Equal(Enumerable.Range(1, 13), Planets.Where(p => p.planetID > 0).Select(p => p.planetID).OrderBy(i => i));
        Assert.Equal(new Vector3(0, 0), AI.selfCharacterController.transform.position);
        Assert.Equal("AIplayer:0", AI.name);
        Assert.Equal(0, AI.selfInterface.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void JoinTestAsGatekeeperSpawnsGateWithoutAIGate()
    {
        Match("JoinTestAsGatekeeper");
        Assert.Equal("Gatekeeper", PhotonNetwork.LocalPlayer.NickName);
        Assert.IsType<GatekeeperController>(Ship);
        Assert.Equal(new Vector3(0, 0), Ship.transform.position);
        // With a gatekeeper joining, the pair table holds only this player, so no AI gate is
        // added.
        Assert.Single(PlayerController.playerPair);
        Assert.Equal(3, Planets.Count(p => p.planetID == 0 && (p.transform.position - Vector3.zero).magnitude <= 15));
    }

    [Fact]
    public void RoomSceneWithoutRoomGoesBackToLobby()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("RoomScene");
        Run("wait 0.1");
        Assert.True(Printed("Scene: LobbyScene"));
    }

    [Fact]
    public void MoveAndJoystickMoveTheMothership()
    {
        Match();
        Vector3 start = Ship.transform.position;
        Run("move 1 0", "wait 2");
        // Holding the move input right for 2 s carries the ship 10 units, a speed of 5 a second,
        // checked to one decimal place.
        Assert.Equal(start.x + 10, Ship.transform.position.x, 1);
        Assert.True(Host.Find("movingGas").activeSelf);
        Run("move 0 0", "wait 0.1");
        Assert.DoesNotContain(Engine.Objects, go => go.name == "movingGas" && go.activeInHierarchy);

        // The joystick held at (200, 300) for 1 s moves the ship 5 up at that same speed, and
        // releasing it zeroes the input vector.
        Run("down Joystick 200 300", "wait 1", "up Joystick");
        Assert.Equal(start.y + 5, Ship.transform.position.y, 1);
        Assert.Equal(Vector2.zero, Me.inputVector);
    }

    [Fact]
    public void GatekeeperPansCameraWithinRange()
    {
        Match("JoinTestAsGatekeeper");
        Run("move 1 0", "wait 5");
        // After 5 s of moving right the camera has stopped at x = 15 while the gate never leaves
        // the origin.
        Assert.Equal(15, Ship.characterCamera.transform.position.x, 2);
        Assert.Equal(new Vector3(0, 0), Ship.transform.position);
    }

    [Fact]
    public void TouchingPlanetDiscoversItAndLeavingRemovesCrosshair()
    {
        Match();
        PlanetController home = Ship.closestPlanet;
        // The home planet starts fully investigated at level 5 with 1000 left army, while a newly
        // touched planet starts at level 0 with none.
        Assert.Equal(5, Me.planetInvestigationLevelPair[home]);
        Assert.Equal(1000, home.ownerLeftArmy[PhotonNetwork.LocalPlayer]);

        PlanetController planet = Land();
        Assert.Contains(planet, Me.planetControllerList);
        Assert.Equal(0, Me.planetInvestigationLevelPair[planet]);
        Assert.Equal(0, planet.ownerLeftArmy[PhotonNetwork.LocalPlayer]);
        Assert.Same(planet, Ship.closestPlanet);
        Assert.Equal(planet.transform.position, Host.Find("Crosshair(Clone)").transform.position);

        // Moving 20 up takes the ship out of the landed planet's reach, which clears the closest
        // planet and removes the crosshair.
        Ship.transform.position += new Vector3(0, 20);
        Run("wait 0.04");
        Assert.Null(Ship.closestPlanet);
        Assert.DoesNotContain(Engine.Objects, go => go.name == "Crosshair(Clone)");
    }

    [Fact]
    public void HomePlanetMinesUntilItsMetalRunsOut()
    {
        Match();
        PlanetController home = Ship.closestPlanet;
        // With the planet cut to 25 metal, four seconds of mining move all 25 to the player and
        // stop at 0.
        home.metalCount = 25;
        int metal = Me.metalCount;
        Run("wait 4");
        Assert.Equal(metal + 25, Me.metalCount);
        Assert.Equal(0, home.metalCount);
        Assert.True(Printed("resourceTableMetalCountText: Metal:" + Me.metalCount));
    }

    [Fact]
    public void PlanetOwnerIsWhoeverHoldsHalfThePower()
    {
        Match();
        PlanetController planet = Land();
        // Ownership goes to whoever holds at least half the total. At 49 against Local's 50 the
        // player has 49/99, so Local keeps it, while 50 against 50 is exactly half and the player
        // takes it. Adding the AI's 50 leaves the player 50/150, so it falls back to Local, and
        // with no power at all it stays Local.
        planet.ownerPowerNumber[PhotonNetwork.LocalPlayer] = 49;
        planet.ownerPowerNumber["Local"] = 50;
        Run("wait 1");
        Assert.Equal("Local", planet.ownerPlayer);
        planet.ownerPowerNumber[PhotonNetwork.LocalPlayer] = 50;
        Run("wait 1");
        Assert.Same(PhotonNetwork.LocalPlayer, planet.ownerPlayer);
        Assert.Equal(PhotonNetwork.LocalPlayer.NickName, planet.controllerNameText.text);
        planet.ownerPowerNumber["AIplayer:0"] = 50;
        Run("wait 1");
        Assert.Equal("Local", planet.ownerPlayer);
        planet.ownerPowerNumber.Clear();
        Run("wait 1");
        Assert.Equal("Local", planet.ownerPlayer);
    }

    [Fact]
    public void NoticeShowsAndRestartReloadsRoom()
    {
        Match();
        // An RPC sent from the AI's photon view to all clients sets this client's notice text and
        // shows its restart button.
        AI.photonView.RPC("RpcUpdateNoticeText", RpcTarget.All, "hello");
        Assert.Equal("hello", Me.noticeText.text);
        Assert.True(Me.restartButton.activeSelf);
        Run("click restartButton", "wait 0.1");
        // The second RoomScene line comes from the restart reloading the room scene.
        Assert.Equal(2, Lines.Count(l => l == "Scene: RoomScene"));
    }

    [Fact]
    public void MothershipAtZeroHpIsLostOnNextTouch()
    {
        Match();
        // Zero hp alone leaves the mothership in place; the next planet touch destroys it, and a
        // destroyed object tests false.
        Ship.hp = 0;
        Land();
        Assert.False(Ship);
    }

    [Fact]
    public void StateCallBackSendsItsEvents()
    {
        // Runs outside any match: a warning UI is made straight from the ScoutDrone prefab and
        // given a controller whose Show state fires Destroy on update.
        var warning = Object.Instantiate(Resources.Load<GameObject>("ScoutDrone").GetComponent<ScoutDroneController>().warningUIPrefab.gameObject);
        var controller = new RuntimeAnimatorController();
        controller.AddState("Show", 0, new OnStateCallBack { stateEnterEvent = new string[0], stateUpdateEvent = new[] { "Destroy" }, stateExitEvent = new string[0] });
        warning.GetComponent<Animator>().runtimeAnimatorController = controller;
        Run("wait 0.06");
        Assert.False(warning);
    }
}
