// The scenes, as the editor would lay them out: the objects that the scene managers bind, with their buttons wired.
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class Scenes
{
    /// <summary>
    /// Host.Start calls this before it loads StartScene, so the scene name resolves to its builder.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes["StartScene"] = StartScene;
        Engine.Scenes["LobbyScene"] = LobbyScene;
        Engine.Scenes["RoomScene"] = RoomScene;
    }

    static void StartScene()
    {
        // A null parent puts the manager at the scene root, and its own transform serves as the
        // canvas for the fields and buttons.
        var manager = Prefabs.Add<StartSceneManager>("StartSceneManager", null);
        Transform canvas = manager.transform;
        manager.playerAccountInputField = Prefabs.Add<TMP_InputField>("playerAccountInputField", canvas);
        manager.playerPasswordInputField = Prefabs.Add<TMP_InputField>("playerPasswordInputField", canvas);
        manager.actionTipsText = Prefabs.Add<TextMeshProUGUI>("actionTipsText", canvas);
        // Host's click command looks these names up, as in "click Login".
        Prefabs.Button("Login", canvas, manager, "OnClickLogin");
        Prefabs.Button("Register", canvas, manager, "OnClickRegister");
        Prefabs.Button("JoinTestAsMothership", canvas, manager, "OnClickJoinTestAsMothership");
        Prefabs.Button("JoinTestAsGatekeeper", canvas, manager, "OnClickJoinTestAsGatekeeper");
    }

    static void LobbyScene()
    {
        var manager = Prefabs.Add<LobbySceneManager>("LobbySceneManager", null);
        Transform canvas = manager.transform;
        manager.inputRoomName = Prefabs.Add<TMP_InputField>("inputRoomName", canvas);
        manager.roomListTop = Prefabs.Go("roomListTop", canvas);
        manager.roomListTop.transform.localPosition = new Vector3(960, 900);
        // The shared inactive prefab object itself, not a copy.
        manager.roomButton = Prefabs.RoomButton;
        manager.roomButtonDistance = 60;
        manager.score = Prefabs.Add<TextMeshProUGUI>("score", canvas);
        Prefabs.Button("CreateRoom", canvas, manager, "OnClickCreateRoom");
        Prefabs.Button("Refresh", canvas, manager, "OnClickRefresh");
    }

    static void RoomScene()
    {
        // Built with Go rather than Add, so it gets no RectTransform.
        var manager = Prefabs.Go("GameSceneManager", null, typeof(GameSceneManager)).GetComponent<GameSceneManager>();
        manager.startBoundary = Prefabs.Go("startBoundary", null);
        // The corners (-50, -50) and (50, 50) bound a 100 by 100 area.
        manager.startBoundary.transform.position = new Vector3(-50, -50);
        manager.endBoundary = Prefabs.Go("endBoundary", null);
        manager.endBoundary.transform.position = new Vector3(50, 50);
        // Boundary is the name BuildRoom gives its boundary prefab.
        manager.boundaryObject = Resources.Load<GameObject>("Boundary");
        manager.planetSpawnDensity = 0.1f;
    }
}
