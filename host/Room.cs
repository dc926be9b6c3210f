// The match's prefabs: players with their interface, characters, planets, bullets, and their animator controllers.
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;

public static partial class Prefabs
{
    /// <summary>
    /// Every character's crosshairPrefab is this one object.
    /// </summary>
    static GameObject crosshair;
    /// <summary>
    /// Both controllers are built once in BuildRoom. Every planet shares planetAnimator and every
    /// player shares playerAnimator.
    /// </summary>
    static RuntimeAnimatorController planetAnimator, playerAnimator;

    static void BuildRoom()
    {
        // RoomScene asks Resources.Load for a GameObject by this same name as its boundary object.
        Prefab("Boundary").AddComponent<SpriteRenderer>();
        crosshair = Prefab("Crosshair");
        crosshair.AddComponent<SpriteRenderer>();

        // Each planet state runs its methods once a tick (1 s); the modes decide the state, the first that holds.
        planetAnimator = new RuntimeAnimatorController();
        // A null mode stands for Idle, the state that no mode flag picks. The order is precedence,
        // with DestroyMode highest.
        string[] modes = { "DestroyMode", "BreakdownMode", "DefendMode", "CoexistMode", null };
        // events[i] belongs to modes[i]. Every state except DestroyMode runs UpdatePlanetAttribute
        // first; DestroyMode runs only PlanetDestroy.
        string[][] events = { new[] { "PlanetDestroy" }, new[] { "UpdatePlanetAttribute", "Breakdowning" }, new[] { "UpdatePlanetAttribute", "DefendAttack" }, new[] { "UpdatePlanetAttribute", "ProduceResource", "Coexisting" }, new[] { "UpdatePlanetAttribute" } };
        // Counts down, so Idle is added first and DestroyMode last.
        for (int i = 4; i >= 0; i--) planetAnimator.AddState(modes[i] ?? "Idle", 1, Callback(events[i]));
        foreach (AnimatorState state in planetAnimator.states)
        {
            // Links each state to each of the other four.
            for (int i = 0; i < modes.Length; i++)
            {
                // A target's conditions are its own flag true and every higher mode's flag false.
                // For BreakdownMode that is DestroyMode false and BreakdownMode true. Idle (i = 4)
                // gets four conditions, all false, because j never reaches 4.
                var conditions = new (string, bool)[Math.Min(i + 1, 4)];
                for (int j = 0; j < conditions.Length; j++) conditions[j] = (modes[j], j == i);
                // A state gets no transition to itself.
                if (state.name != (modes[i] ?? "Idle")) state.To(modes[i] ?? "Idle", conditions);
            }
        }

        // Human players stay in Idle; AIController plays AIIdle.
        playerAnimator = new RuntimeAnimatorController();
        // Idle has no callback and no transition out.
        playerAnimator.AddState("Idle", 0);
        // AIIdle ticks every 3 s and moves to AIWarning when Is_foundTarget is true; the flag
        // turning false moves it back.
        playerAnimator.AddState("AIIdle", 3, Callback("AIIdle")).To("AIWarning", ("Is_foundTarget", true));
        playerAnimator.AddState("AIWarning", 0, Callback("AIWarning")).To("AIIdle", ("Is_foundTarget", false));

        // A solid circle of radius 0.2. Planets and the warning ranges are triggers instead.
        GameObject bullet = Circle(Prefab("Bullet"), 0.2f, false);
        bullet.AddComponent<PhotonView>();
        bullet.AddComponent<Rigidbody2D>();
        bullet.AddComponent<SpriteRenderer>();
        var bulletController = bullet.AddComponent<BulletController>();
        bulletController.speed = 500;
        bulletController.damage = 1;
        bulletController.existTime = 2;

        // Both planet kinds share one build and differ only in controller type, prefab name and
        // sprite path.
        Planet<SolidPlanetController>("Planet");
        Planet<NeutronStarController>("NeutronStar");
        // Must run before the Player calls. It sets shipCivilization, gateCivilization,
        // powerRatioBar and planetManagementUnit, which Player reads and would otherwise find
        // null.
        BuildSkills();
        Player<MothershipController>("PlayerMothership", "Mothership", shipCivilization);
        // Player returns the character, so cameraRange is set on the gate's GatekeeperController,
        // not on the root.
        Player<GatekeeperController>("PlayerGate", "Gate", gateCivilization).cameraRange = 15;
    }

    static void Planet<T>(string name) where T : PlanetController
    {
        // A radius-1 trigger, so planets register overlaps without blocking movement.
        GameObject go = Circle(Prefab(name), 1, true);
        go.tag = "Planet";
        go.AddComponent<PhotonView>();
        // The sprite path follows the prefab name: Image/Planet or Image/NeutronStar.
        go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/" + name);
        var planet = go.AddComponent<T>();
        planet.planetAnimator = go.AddComponent<Animator>();
        // Every planet shares the one controller; its mode flags pick the state.
        planet.planetAnimator.runtimeAnimatorController = planetAnimator;
        planet.hpMax = 100;
        planet.miningSpeed = 10;
        planet.planetUICanvas = Add<Canvas>("planetUI", go.transform);
        // The button calls OnClickPlanetButton on this planet's own controller.
        Button("PlanetButton", planet.planetUICanvas.transform, planet, "OnClickPlanetButton");
        planet.controllerNameText = Add<TextMeshPro>("controllerNameText", go.transform);
        planet.attackDirectionObject = Go("attackDirection", go.transform);
        planet.hpBar = Go("hpBar", go.transform);
        // A radius-4 trigger child that reaches its planet through selfPlanetController.
        GameObject range = Circle(Go("warningRange", go.transform, typeof(PlanetWarningRangeController)), 4, true);
        range.GetComponent<PlanetWarningRangeController>().selfPlanetController = planet;
    }

    public static T Character<T>(string name, Transform parent, float radius, bool trigger) where T : CharacterController
    {
        // PhotonView, SpriteRenderer and Animator come with the object; the circle collider is
        // added after them.
        GameObject go = Circle(Go(name, parent, typeof(PhotonView), typeof(SpriteRenderer), typeof(Animator)), radius, trigger);
        go.tag = "Character";
        go.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/" + name);
        var character = go.AddComponent<T>();
        // Every character starts with these values; BuildSkills raises ScoutDrone's speed to 10.
        character.speed = 5;
        character.hpMax = 100;
        character.isControl = true;
        character.nameText = Add<TextMeshPro>("nameText", go.transform);
        character.hpText = Add<TextMeshPro>("hpText", go.transform);
        character.hpBar = Go("hpBar", go.transform);
        character.attackDirectionObject = Go("attackDirection", go.transform);
        // The arrow is a child of attackDirection, so turning the direction carries the arrow with
        // it. The arrow starts hidden.
        character.attackArrowObject = Go("attackArrow", character.attackDirectionObject.transform);
        character.attackArrowObject.SetActive(false);
        character.characterAnimator = go.GetComponent<Animator>();
        character.characterCamera = Go("Camera", go.transform, typeof(Camera)).GetComponent<Camera>();
        // Starts disabled; Player also stores this camera as the player's clientCamera.
        character.characterCamera.enabled = false;
        // A z of -10 puts the camera behind the sprites at z 0, as a 2D camera looking along +z
        // needs.
        character.characterCamera.transform.localPosition = new Vector3(0, 0, -10);
        character.crosshairPrefab = crosshair;
        // A radius-6 trigger child, wider than a planet's 4, linked back to its character.
        GameObject range = Circle(Go("warningRange", go.transform, typeof(CharacterWarningRangeController)), 6, true);
        range.GetComponent<CharacterWarningRangeController>().selfCharacterController = character;
        return character;
    }

    static T Player<T>(string prefabName, string characterName, Civilization civilization) where T : CharacterController
    {
        // Only this root is registered as a prefab. The character and the interface are built as
        // its children.
        GameObject root = Prefab(prefabName);
        root.AddComponent<PhotonView>();
        var player = root.AddComponent<PlayerController>();
        var input = root.AddComponent<PlayerInput>();
        // Host's move command reaches only enabled PlayerInputs, so this player gets moves only
        // once the input is enabled.
        input.enabled = false;
        // Move input reaches PlayerController.OnMove through this persistent listener.
        input.onMove.AddPersistentListener(player, "OnMove");
        player.aiController = root.AddComponent<AIController>();
        // The AI starts off and points back at this player through selfPlayerController.
        player.aiController.enabled = false;
        player.aiController.selfPlayerController = player;
        player.playerAnimator = root.AddComponent<Animator>();
        player.playerAnimator.runtimeAnimatorController = playerAnimator;
        player.clientAudioListener = root.AddComponent<AudioListener>();
        player.clientAudioListener.enabled = false;
        player.clientAudioSource = root.AddComponent<AudioSource>();
        player.selfCivilization = civilization;

        // Radius 1. Only the gatekeeper's collider is a trigger; the mothership's is solid.
        T character = Character<T>(characterName, root.transform, 1, typeof(T) == typeof(GatekeeperController));
        player.selfCharacterController = character;
        // The player's camera is the character's own child camera, not a separate one.
        player.clientCamera = character.characterCamera;
        if (character is MothershipController ship)
        {
            // Only motherships get the moving direction and its gas child, which starts hidden.
            ship.movingDirectionObject = Go("movingDirection", ship.transform);
            ship.movingGasObject = Go("movingGas", ship.movingDirectionObject.transform);
            ship.movingGasObject.SetActive(false);
        }

        // The player's screen.
        Transform ui = Add<Canvas>("Interface", root.transform).transform;
        ui.gameObject.AddComponent<CanvasGroup>();
        player.selfInterface = ui.gameObject;
        // topPanel must be set before the Panel calls, which parent each panel under it.
        player.topPanel = Go("topPanel", ui, typeof(RectTransform), typeof(CanvasGroup));
        Transform info = Panel(player, "planetInfoPanel"), technology = Panel(player, "technologyPanel"), management = Panel(player, "planetManagementPanel"), skills = Panel(player, "skillPanel");
        player.planetFrameBackground = Add<Image>("planetFrameBackground", info);
        player.planetFrameIcon = Add<Image>("planetFrameIcon", info);
        player.planetHpText = Add<TextMeshProUGUI>("planetHpText", info);
        player.planetHpBar = Go("planetHpBar", info, typeof(RectTransform));
        player.planetDefendRatioText = Add<TextMeshProUGUI>("planetDefendRatioText", info);
        player.planetDefendRatioBar = Go("planetDefendRatioBar", info, typeof(RectTransform));
        player.planetPowerPercentText = Add<TextMeshProUGUI>("planetPowerPercentText", info);
        player.planetMetalCountText = Add<TextMeshProUGUI>("planetMetalCountText", info);
        player.planetGasCountText = Add<TextMeshProUGUI>("planetGasCountText", info);
        player.planetNuclearCountText = Add<TextMeshProUGUI>("planetNuclearCountText", info);
        // Only the GameObject is kept; clicks still go to OnClickPlanetPanelCoexistButton.
        player.planetCoexistButton = Button("planetCoexistButton", info, player, "OnClickPlanetPanelCoexistButton").gameObject;
        Add<TextMeshProUGUI>("planetCoexistText", player.planetCoexistButton.transform);
        // Not stored on the player, so the button is reached only by its name, Breakdown.
        Button("Breakdown", info, player, "OnClickPlanetPanelBreakdownButton");
        player.closestPlanetButton = Button("closestPlanetButton", info, player, "OnClickClosestPlanetButton");
        player.powerRatioFrame = Go("powerRatioFrame", info, typeof(RectTransform));
        player.powerRatioFrame.transform.localPosition = new Vector3(960, 700);
        player.powerRatioBarPrefab = powerRatioBar;
        player.technologyPanelContent = Go("technologyPanelContent", technology, typeof(RectTransform));
        player.planetManagementPanel = management.gameObject;
        player.planetManagementPanelContent = Go("planetManagementPanelContent", management, typeof(RectTransform));
        player.planetManagementUnitPrefab = planetManagementUnit;
        player.skillPanelContent = Go("skillPanelContent", skills, typeof(RectTransform));
        player.skillPanelContent.transform.localPosition = new Vector3(300, 900);
        player.technologyPanelContent.transform.localPosition = new Vector3(300, 500);
        // Four buttons named Panel1 to Panel4, each passing its own number to OnClickPanelButton.
        for (int i = 1; i <= 4; i++) Button("Panel" + i, ui, player, "OnClickPanelButton", i);
        player.restartButton = Button("restartButton", ui, player, "OnClickRestartButton").gameObject;
        player.resourceTableMetalCountText = Add<TextMeshProUGUI>("resourceTableMetalCountText", ui);
        player.resourceTableGasCountText = Add<TextMeshProUGUI>("resourceTableGasCountText", ui);
        player.resourceTableNuclearCountText = Add<TextMeshProUGUI>("resourceTableNuclearCountText", ui);
        player.noticeText = Add<TextMeshProUGUI>("noticeText", ui);

        var joystick = Add<JoystickController>("Joystick", ui);
        joystick.transform.localPosition = new Vector3(200, 200);
        joystick.selfPlayerController = player;
        joystick.joystickCore = Go("joystickCore", joystick.transform, typeof(RectTransform));
        joystick.joystickRange = 50;
        player.inputControlSet = Go("inputControlSet", ui, typeof(RectTransform));
        for (int i = 1; i <= 3; i++)
        {
            var slot = Add<SkillInputButton>("SkillInputButton" + i, player.inputControlSet.transform);
            // Slots 1 to 3 sit at x 1550, 1700 and 1850, at y 150.
            slot.transform.localPosition = new Vector3(1400 + 150 * i, 150);
            slot.selfPlayerController = player;
            Add<Image>("icon", slot.transform);
        }
        player.descriptionFrame = Go("descriptionFrame", ui, typeof(RectTransform));
        Add<TextMeshProUGUI>("descriptionText", player.descriptionFrame.transform);
        // The description frame starts hidden.
        player.descriptionFrame.SetActive(false);
        // Returns the character, not the root, so callers can set per-type fields.
        return character;
    }

    /// <summary>
    /// Each panel is a child of topPanel with its own CanvasGroup.
    /// </summary>
    static Transform Panel(PlayerController player, string name) => Go(name, player.topPanel.transform, typeof(RectTransform), typeof(CanvasGroup)).transform;
}
