/*
 * Drives skills through the on-screen controls. Technologies are developed by pointer releases on
 * the tech tree, and skill icons are dragged into input buttons. A press, drag and release on a
 * button then pays metal, aims from the screen centre and uses the skill. Each test checks one
 * skill's effect in the running match, from the warp drive and railgun to the scout drone,
 * pathfinder ship, gamma ray, wide explore and planet management.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Xunit;

public class SkillTests : HostTest
{
    static TechnologyTemplate Tech(string name) => Host.Find(name).GetComponent<TechnologyTemplate>();
    /// <summary>
    /// Skills exist as instantiated copies, so their object names carry the (Clone) suffix.
    /// </summary>
    static SkillTemplate Skill(string name) => Host.Find(name + "(Clone)").GetComponent<SkillTemplate>();

    // Drags a skill's icon onto a skill input button.
    void Slot(string skill, int slot)
    {
        Vector3 p = Host.Find("SkillInputButton" + slot).transform.position;
        Run($"down {skill}(Clone)", $"drag {skill}(Clone) {p.x} {p.y}", $"up {skill}(Clone) {p.x} {p.y}");
    }

    // Presses a slot, aims from the screen centre toward a direction, holds, lets go.
    void Use(int slot, float x, float y, float hold = 0)
    {
        // Each unit of x or y moves the drag 100 pixels from (960, 540), so Use(1, 1, 0) drags to
        // (1060, 540) and aims right; hold is how many seconds pass before release.
        Run($"down SkillInputButton{slot}", $"drag SkillInputButton{slot} {960 + x * 100} {540 + y * 100}", $"wait {hold}", $"up SkillInputButton{slot}");
    }

    [Fact]
    public void TechnologyTreeGrantsAndDevelops()
    {
        Match();
        TechnologyTree tree = Me.selfTechnologyTree;
        // A fresh tree has one moving, one exploring, one attack and one planet building skill,
        // and no unit skill.
        Assert.Equal("WarpDrive(Clone)", tree.movingTypeSkillList.Single().name);
        Assert.Equal("ScoutDrone(Clone)", tree.exploringTypeSkillList.Single().name);
        Assert.Equal(new Vector3(0, -400), tree.attackTypeSkillList.Single().transform.localPosition);
        Assert.Equal("MiningUpgrade(Clone)", tree.planetBuildingList.Single().name);
        Assert.Empty(tree.unitTypeSkillList);

        // Physics is still locked, shown red, so releasing on it develops nothing; Engineering is
        // available, shown blue.
        Run("click Panel2", "up Physics");
        Assert.False(Tech("Physics").isDeveloped);
        Assert.Equal(Color.red, Tech("Physics").GetComponent<Image>().color);
        Assert.Equal(Color.blue, Tech("Engineering").GetComponent<Image>().color);

        Run("up Engineering");
        Assert.Equal(Color.green, Tech("Engineering").GetComponent<Image>().color);
        Assert.Equal("PathfinderShip(Clone)", tree.unitTypeSkillList.Single().name);
        // The description lists each level, green for levels reached and blue for the next one.
        Assert.Equal("Engineering\n<color=#00FF00>Lv1: pathfinder ship</color>\n<color=#0000FF>Lv2: warp drive level +1</color>", Host.Find("descriptionText").GetComponent<TMP_Text>().text);
        // Two more releases leave Engineering at level 2, the warp drive rises to level 2 with it
        // as the Lv2 line says, and Physics becomes available.
        Run("up Engineering", "up Engineering");
        Assert.Equal(2, Tech("Engineering").level);
        Assert.Equal(2, tree.movingTypeSkillList[0].level);
        Assert.Equal(Color.blue, Tech("Physics").GetComponent<Image>().color);

        // A release carrying a pointer position develops Physics, adding GammaRay as the second
        // attack skill. It also moves the description frame to that point with pivot (1, 1), so
        // the frame's top right corner sits at the pointer.
        Run("up Physics 1500 900", "wait 0.02");
        Assert.Equal("GammaRay(Clone)", tree.attackTypeSkillList[1].name);
        Assert.Equal(new Vector3(1500, 900), Me.descriptionFrame.transform.position);
        Assert.Equal(new Vector2(1, 1), Me.descriptionFrame.GetComponent<RectTransform>().pivot);
        Run("exit Physics");
        Assert.False(Me.descriptionFrame.activeSelf);
        Assert.Equal(2, AI.selfTechnologyTree.undevelopedTechnologyList.Count);
    }

    [Fact]
    public void SkillIconDropsIntoSlotAndDescribesItself()
    {
        Match();
        Vector3 home = Skill("Railgun").transform.position;
        Slot("Railgun", 2);
        Assert.Same(Skill("Railgun"), Find<SkillInputButton>("SkillInputButton2").connectedSkill);
        Assert.Equal("Railgun", Host.Find("SkillInputButton2").transform.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Null(Find<SkillInputButton>("SkillInputButton1").connectedSkill);
        // The dragged icon returns to where it started once dropped.
        Assert.Equal(home, Skill("Railgun").transform.position);

        Run("enter Railgun(Clone)");
        Assert.Equal("<color=#FF0000>Railgun: fires one bullet a level</color>\nLevel 1", Host.Find("descriptionText").GetComponent<TMP_Text>().text);
        Run("exit Railgun(Clone)");
        Assert.False(Me.descriptionFrame.activeSelf);
    }

    [Fact]
    public void SlotPaysMetalAimsAndUsesSkill()
    {
        Match();
        Slot("ScoutDrone", 1);
        // At 5 metal the press is refused, and at 15 it is still refused while the ship is out of
        // control; once control returns the press takes 10, leaving 5.
        Me.metalCount = 5;
        Run("down SkillInputButton1");
        Assert.False(Skill("ScoutDrone").isPress);
        Me.metalCount = 15;
        Ship.isControl = false;
        Run("down SkillInputButton1");
        Assert.False(Skill("ScoutDrone").isPress);
        Ship.isControl = true;
        Run("down SkillInputButton1");
        Assert.Equal(5, Me.metalCount);
        Assert.True(Ship.attackArrowObject.activeSelf);
        Run("drag SkillInputButton1 960 800");
        // Dragging to (960, 800) goes straight above the centre, so the aim points along +y.
        Assert.Equal(1, Ship.attackDirectionObject.transform.right.y, 3);
        Run("up SkillInputButton1");
        Assert.False(Ship.attackArrowObject.activeSelf);
        Assert.Equal("ScoutDrone", Me.clientAudioSource.clip.name);
        Assert.Single(Object.FindObjectsOfType<ScoutDroneController>());
    }

    [Fact]
    public void WarpDriveJumpsFurtherTheLongerItIsHeld()
    {
        Match();
        Slot("WarpDrive", 1);
        Me.metalCount = 100;
        Vector3 start = Ship.transform.position;
        Use(1, 1, 0, 2);
        // Holding for 2 s gives a jump of 2 units, one per second held, and 0.6 s later the ship
        // has moved those 2 units right, leaving 5 warp shadows.
        Assert.Equal(2, ((WarpDrive)Skill("WarpDrive")).jumpDistance, 1);
        Run("wait 0.6");
        Assert.Equal(start.x + 2, Ship.transform.position.x, 1);
        WarpShadowController[] shadows = Object.FindObjectsOfType<WarpShadowController>();
        Assert.Equal(5, shadows.Length);

        // Setting hp through a shadow's photon view changes the ship's hp, and the shadows are
        // gone a second later.
        Tool.RpcUploadInfo(shadows[4].photonView, "RpcCharacterChange", "Hp", 60f);
        Assert.Equal(60, Ship.hp);
        Run("wait 1");
        Assert.Empty(Object.FindObjectsOfType<WarpShadowController>());
    }

    [Fact]
    public void RailgunBulletsHurtOthersNotTheirOwner()
    {
        Match();
        // The ship sits 5 right of the AI gate at the origin and fires left, at it.
        Ship.transform.position = new Vector3(5, 0);
        float hp = Ship.hp;
        Slot("Railgun", 1);
        Use(1, -1, 0);
        BulletController bullet = Object.FindObjectsOfType<BulletController>().Single();
        Assert.Same(PhotonNetwork.LocalPlayer, bullet.selfPlayer);
        Assert.Equal(Color.white, bullet.GetComponent<SpriteRenderer>().color);
        Run("wait 0.5");
        Assert.Equal(hp, Ship.hp);
        // The bullet leaves its owner's hp alone and takes 1 from the gate, 100 to 99, then is
        // gone within 2 more seconds.
        Assert.Equal(99, AI.selfCharacterController.hp);
        Run("wait 2");
        Assert.False(bullet);

        Land();
        // Landing on a Local planet and stepping 3.5 right draws its fire; the loop waits up to
        // 100 frames of 0.02 s for that bullet.
        Ship.transform.position += new Vector3(3.5f, 0);
        for (int i = 0; i < 100 && Object.FindObjectsOfType<BulletController>().Length == 0; i++) Run("wait 0.02");
        Run("wait 0.02");
        // The planet's bullet carries this colour instead of the white on the player's bullet.
        Assert.Equal(new Color(255, 0, 0, 255), Object.FindObjectsOfType<BulletController>().Single().GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void ScoutDroneFindsPlanetsAndWarnsOfTheirDistance()
    {
        Match();
        PlanetController planet = Planets.First(p => p.planetID > 0 && !Me.planetControllerList.Contains(p));
        // The ship starts 10 left of a planet it has not found and sends the drone right, toward
        // it. Within 1.5 s the planet is found and printed as 10ly away, the warning goes after
        // one more second, and the drone is gone three seconds after that.
        Ship.transform.position = planet.transform.position - new Vector3(10, 0);
        Slot("ScoutDrone", 1);
        Me.metalCount = 10;
        Use(1, 1, 0);
        Run("wait 1.5");
        Assert.Contains(planet, Me.planetControllerList);
        Assert.True(Printed("distanceText: 10ly"));
        Assert.NotEmpty(Object.FindObjectsOfType<WarningUIController>());
        Run("wait 1");
        Assert.Empty(Object.FindObjectsOfType<WarningUIController>());
        Run("wait 3");
        Assert.Empty(Object.FindObjectsOfType<ScoutDroneController>());
    }

    [Fact]
    public void PathfinderShipTakesControlAndGivesItBack()
    {
        Match();
        CharacterController mothership = Ship;
        // Developing Engineering grants the pathfinder ship skill, which takes all 20 metal to
        // use.
        Run("up Engineering");
        Slot("PathfinderShip", 3);
        Me.metalCount = 20;
        Use(3, 1, 0);
        Assert.Equal(0, Me.metalCount);
        Assert.IsType<PathfinderShipController>(Ship);
        Assert.False(mothership.isControl);
        // Control and the client camera pass to the pathfinder ship while the mothership stops
        // taking input.
        Assert.Same(Ship.characterCamera, Me.clientCamera);
        Run("move 0 1", "wait 1", "move 0 0");
        // One second moving up takes it 5 above the mothership, the same 5 a second as the
        // mothership.
        Assert.Equal(mothership.transform.position.y + 5, Ship.transform.position.y, 1);

        Me.metalCount = 20;
        // Using the skill again with 20 metal hands control back to the mothership and removes the
        // pathfinder ship.
        Use(3, 1, 0);
        Run("wait 0.02");
        Assert.Same(mothership, Ship);
        Assert.True(mothership.isControl);
        Assert.Empty(Object.FindObjectsOfType<PathfinderShipController>());
    }

    [Fact]
    public void GammaRayDamagesOthersInIt()
    {
        // The AI's animator is stopped, and the three Engineering releases plus Physics, as in the
        // tree test, unlock the gamma ray.
        Match(ai: false);
        Run("up Engineering", "up Engineering", "up Engineering", "up Physics");
        // The ship sits 2.5 right of the gate: aiming right, away from it, does no harm over 2 s,
        // while aiming left takes 1 hp at once and 1 more within 0.5 s, matching the ray's damage
        // of 1.
        Ship.transform.position = new Vector3(2.5f, 0);
        float hp = Ship.hp;
        Slot("GammaRay", 1);
        Assert.Equal(1, Object.FindObjectsOfType<GammaRayController>().First(g => g.selfPlayer == (object)PhotonNetwork.LocalPlayer).damage);
        Use(1, 1, 0);
        Run("wait 2");
        Assert.Equal(100, AI.selfCharacterController.hp);
        Use(1, -1, 0);
        Run("wait 0.1");
        Assert.Equal(99, AI.selfCharacterController.hp);
        Run("wait 0.5");
        Assert.Equal(98, AI.selfCharacterController.hp);
        Assert.Equal(hp, Ship.hp);
    }

    [Fact]
    public void WideExploreSpotsMothershipsForTheAI()
    {
        Match();
        Ship.transform.position = new Vector3(10, 0);
        // With the ship 10 away, the AI's wide explore circle, scaled to 3.5, spots it within 4 s
        // and records its position and distance.
        Run("wait 4");
        WideExploreController circle = Object.FindObjectsOfType<WideExploreController>().Single();
        Assert.Equal(3.5f, circle.transform.localScale.x);
        Assert.Same(Ship, AI.aiController.targetCharacter);
        Assert.Equal(new Vector3(10, 0), AI.aiController.targetPosition);
        Assert.True(Printed("distanceText: 10ly"));
    }

    [Fact]
    public void PlanetManagementListsPlanetsAndUpgradesMining()
    {
        Match();
        PlanetController home = Ship.closestPlanet, free = Land(p => p.defendArmy == 0);
        Run("click Panel3");
        PlanetManagementUnitController[] units = Object.FindObjectsOfType<PlanetManagementUnitController>().Where(u => u.selfPlayerController == Me).ToArray();
        Assert.Equal(Me.planetControllerList, units.Select(u => u.selfPlanetController));
        // Units follow the order of the player's planet list, stacked 100 apart, with the second
        // at y = -100.
        Assert.Equal(-100, units[1].transform.localPosition.y);
        Run("wait 0.02");
        PlanetManagementUnitController homeUnit = units.Single(u => u.selfPlanetController == home), freeUnit = units.Single(u => u.selfPlanetController == free);
        Assert.Equal(Color.green, homeUnit.planetIconbackground.color);
        Assert.Equal(Color.blue, freeUnit.planetIconbackground.color);
        Assert.Contains(units, u => u.planetIconbackground.color == Color.red);
        // A unit is named by its planet's ID, and a free planet has no buildings yet.
        Assert.Equal(free.planetID.ToString(), freeUnit.planetNameText.text);
        Assert.Equal(0, freeUnit.buildingFrame.transform.childCount);
        // Pressing the MiningUpgrade copy shown in the panel leaves the home planet mining at 11
        // while the free planet stays at 10.
        Run("down MiningUpgrade(Clone)(Clone)");
        Assert.Equal(11, home.miningSpeed);
        Assert.Equal(10, free.miningSpeed);
    }
}
