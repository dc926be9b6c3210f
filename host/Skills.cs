// The civilizations with their technology trees, the skills and what they load, the planet building,
// and the planet management and power bar prefabs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;

public static partial class Prefabs
{
    /// <summary>
    /// BuildSkills sets these, and Player in Room.cs reads them, so BuildSkills runs first.
    /// </summary>
    static Civilization shipCivilization, gateCivilization;
    static PlanetManagementUnitController planetManagementUnit;
    static PowerRatioBarShow powerRatioBar;

    static void BuildSkills()
    {
        // Built under the inactive root; Player hands it to each player as
        // planetManagementUnitPrefab.
        planetManagementUnit = Add<PlanetManagementUnitController>("PlanetManagementUnit", root);
        // This Image sits on the unit's own object and serves as the icon background.
        planetManagementUnit.planetIconbackground = planetManagementUnit.gameObject.AddComponent<Image>();
        planetManagementUnit.planetIcon = Add<Image>("planetIcon", planetManagementUnit.transform);
        planetManagementUnit.planetNameText = Add<TextMeshProUGUI>("planetNameText", planetManagementUnit.transform);
        planetManagementUnit.buildingFrame = Go("buildingFrame", planetManagementUnit.transform, typeof(RectTransform));

        powerRatioBar = Add<PowerRatioBarShow>("PowerRatioBar", root);
        powerRatioBar.gameObject.AddComponent<Image>();
        powerRatioBar.ownerText = Add<TextMeshProUGUI>("ownerText", powerRatioBar.transform);
        // The owner text starts hidden.
        powerRatioBar.ownerText.enabled = false;

        // A distance warning: its one state ends by calling WarningUIController.Destroy.
        var warningUI = Add<WarningUIController>("WarningUI", root);
        warningUI.distanceText = Add<TextMeshProUGUI>("distanceText", warningUI.transform);
        var warningAnimator = new RuntimeAnimatorController();
        warningAnimator.AddState("Show", 1, new OnStateCallBack { stateEnterEvent = new string[0], stateUpdateEvent = new string[0], stateExitEvent = new[] { "Destroy" } });
        warningUI.gameObject.AddComponent<Animator>().runtimeAnimatorController = warningAnimator;

        // WarpShadow, PathfinderShip and ScoutDrone are added to Engine.Assets here by name,
        // because Character builds with Go and does not register them.
        var shadow = Character<WarpShadowController>("WarpShadow", root, 1, false);
        shadow.existTime = 1;
        Engine.Assets["WarpShadow"] = shadow.gameObject;
        Engine.Assets["PathfinderShip"] = Character<PathfinderShipController>("PathfinderShip", root, 1, false).gameObject;
        // Radius 2, twice the size of the other skill characters, with its own Rigidbody2D and a
        // speed of 10 over Character's 5.
        var drone = Character<ScoutDroneController>("ScoutDrone", root, 2, false);
        drone.gameObject.AddComponent<Rigidbody2D>();
        drone.speed = 10;
        // The same warning prefab that WideExplore uses.
        drone.warningUIPrefab = warningUI;
        Engine.Assets["ScoutDrone"] = drone.gameObject;

        // The ray lies ahead along its aim: its circle sits one radius out on the attack direction's x.
        GammaRayController gammaRayEntity = Entity<GammaRayController>("GammaRay", 1, "GammaRayStart", 2);
        // The ray's state lasts 2 s with trigger GammaRayStart, so four 0.5 s damage intervals fit
        // into one firing.
        gammaRayEntity.rayDamageInterval = 0.5f;
        gammaRayEntity.GetComponent<Collider2D>().offset = new Vector2(1, 0);
        // Radius 3 and a 0.5 s state, using the same warning prefab as the drone.
        Entity<WideExploreController>("WideExploreCircle", 3, "WideExploreStart", 0.5f).warningUIPrefab = warningUI;

        // The mining building, which Engineering grants through its building list below.
        var mining = Add<MiningUpgrade>("MiningUpgrade", root);
        mining.gameObject.AddComponent<Image>();

        // Metal costs: warp drive 5, scout drone 10, pathfinder 20; railgun, gamma ray and wide
        // explore cost 0.
        WarpDrive warpDrive = Skill<WarpDrive>(SkillTemplate.SkillType.Moving, 5, "Warp drive: hold to charge, release to jump");
        warpDrive.jumpInterval = 5;
        SkillTemplate railgun = Skill<Railgun>(SkillTemplate.SkillType.Attack, 0, "Railgun: fires one bullet a level");
        SkillTemplate scoutDrone = Skill<ScoutDrone>(SkillTemplate.SkillType.Exploring, 10, "Scout drone: flies off and finds planets");
        SkillTemplate pathfinder = Skill<PathfinderShip>(SkillTemplate.SkillType.Unit, 20, "Pathfinder ship: take control of a pathfinder, again to come back");
        SkillTemplate gammaRay = Skill<GammaRay>(SkillTemplate.SkillType.Attack, 0, "Gamma ray: damages what stands in it");
        SkillTemplate wideExplore = Skill<WideExplore>(SkillTemplate.SkillType.Exploring, 0, "Wide explore: spots motherships around");

        // The mothership's tree: Engineering grants at levels 0-2, Physics needs Engineering complete.
        GameObject shipTree = Tree("ShipTechnologyTree");
        TechnologyTemplate engineering = Tech(shipTree, "Engineering", "Engineering", "Lv1: pathfinder ship", "Lv2: warp drive level +1");
        TechnologyTemplate physics = Tech(shipTree, "Physics", "Physics", "Lv1: gamma ray", "Lv2: wide explore");
        // Warp drive goes into one requirement that lists both level 0 and level 2.
        Grant(engineering, warpDrive, 0, 2);
        Grant(engineering, railgun, 0);
        Grant(engineering, scoutDrone, 0);
        Grant(engineering, pathfinder, 1);
        // The mining upgrade needs Engineering level 0.
        engineering.planetBuildingRequirementList.Add(new PlanetBuildingUpgradeRequirement { getPlanetBuilding = mining, requiredTechnologyLevelList = new List<int> { 0 } });
        Grant(physics, gammaRay, 1);
        Grant(physics, wideExplore, 2);
        // The link is kept in both directions: Physics lists Engineering before it, and
        // Engineering lists Physics after it.
        physics.preTechnologyList.Add(engineering);
        engineering.postTechnologyList.Add(physics);
        shipCivilization = Civilization(shipTree);

        // The gate's tree: free exploring and attack skills from the start.
        GameObject gateTree = Tree("GateTechnologyTree");
        TechnologyTemplate gate = Tech(gateTree, "Gate", "Gate", "Lv1: gamma ray");
        // Shield gets a description but no skill or building grants.
        Tech(gateTree, "Shield", "Shield", "Lv1: shield");
        // These are the same skill objects that the ship tree grants, so both trees share them.
        Grant(gate, wideExplore, 0);
        Grant(gate, railgun, 0);
        Grant(gate, gammaRay, 1);
        gateCivilization = Civilization(gateTree);
    }

    static T Entity<T>(string name, float radius, string trigger, float length) where T : SkillEntity
    {
        GameObject go = Circle(Prefab(name), radius, true);
        // The collider starts disabled; states[1] is given Collider2D to enable.
        go.GetComponent<Collider2D>().enabled = false;
        go.AddComponent<PhotonView>();
        var controller = new RuntimeAnimatorController();
        // Idle has length 0 and moves to the state named after the prefab when the trigger is
        // true. That state lasts the given length and then exits back to Idle.
        controller.AddState("Idle", 0).To(name, (trigger, true));
        controller.AddState(name, length).exitTo = "Idle";
        controller.states[1].enables = typeof(Collider2D);
        go.AddComponent<Animator>().runtimeAnimatorController = controller;
        return go.AddComponent<T>();
    }

    static T Skill<T>(SkillTemplate.SkillType type, int metalCost, string description) where T : SkillTemplate
    {
        // Each skill object is named after its type, such as Railgun, and its icon sprite loads
        // from Image/ plus that name.
        var skill = Add<T>(typeof(T).Name, root);
        skill.skillType = type;
        skill.metalCost = metalCost;
        skill.level = 1;
        // {0} and {1} are format slots for a colour and the level.
        skill.descriptionString = "<color=#{0}>" + description + "</color>\\nLevel {1}";
        // A clip made in code and named after the skill type.
        skill.skillSound = new AudioClip { name = typeof(T).Name };
        Add<Image>("icon", skill.transform).sprite = Resources.Load<Sprite>("Image/" + typeof(T).Name);
        return skill;
    }

    static GameObject Tree(string name) => Go(name, root, typeof(RectTransform), typeof(TechnologyTree));

    static TechnologyTemplate Tech(GameObject tree, string name, params string[] description)
    {
        var tech = Add<TechnologyTemplate>(name, tree.transform);
        tech.gameObject.AddComponent<Image>();
        // childCount already counts the new tech, so the first one sits at x 0 and the second at x
        // 200.
        tech.transform.localPosition = new Vector3(200 * (tree.transform.childCount - 1), 0);
        tech.descriptionStringList.AddRange(description);
        return tech;
    }

    static void Grant(TechnologyTemplate tech, SkillTemplate skill, params int[] levels)
    {
        // Each call adds one requirement holding all the levels passed in.
        tech.skillRequirementList.Add(new SkillUpgradeRequirement { getSkill = skill, requiredTechnologyLevelList = new List<int>(levels) });
    }

    static Civilization Civilization(GameObject tree)
    {
        // A ScriptableObject named after its tree, holding that tree's TechnologyTree.
        var civilization = ScriptableObject.CreateInstance<Civilization>();
        civilization.name = tree.name;
        civilization.selfTechnologyTree = tree.GetComponent<TechnologyTree>();
        return civilization;
    }
}
