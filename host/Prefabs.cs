// The prefabs and assets that the scripts load or reference, each with the components and fields they look up; art is blank.
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static partial class Prefabs
{
    // Prefabs live under an inactive root kept across scenes, so they never run.
    static Transform root;
    /// <summary>
    /// The room button prefab; LobbyScene hands this same inactive object to its manager as
    /// roomButton.
    /// </summary>
    public static GameObject RoomButton;

    public static void Build()
    {
        // Every prefab is parented under root, so root must exist first; Host.Start calls Build
        // before it loads any scene.
        root = new GameObject("Prefabs").transform;
        root.gameObject.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(root);

        RoomButton = Prefab("RoomButton");
        RoomButton.tag = "room";
        RoomButton.AddComponent<Button>();
        Add<TextMeshProUGUI>("Text", RoomButton.transform);
        BuildRoom();
    }

    /// <summary>
    /// Registers the object in Engine.Assets under its name. Characters built through Go skip this,
    /// so BuildSkills registers those by hand.
    /// </summary>
    public static GameObject Prefab(string name)
    {
        GameObject go = Go(name, root);
        Engine.Assets[name] = go;
        return go;
    }

    public static GameObject Go(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        // With worldPositionStays false the object keeps a zero local position and sits on its
        // parent's origin; a null parent leaves it at the scene root.
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// RectTransform is created along with the object, before T, so UI components get a rect
    /// transform.
    /// </summary>
    public static T Add<T>(string name, Transform parent) where T : Component => Go(name, parent, typeof(RectTransform), typeof(T)).GetComponent<T>();

    public static GameObject Circle(GameObject go, float radius, bool trigger)
    {
        var collider = go.AddComponent<Collider2D>();
        collider.radius = radius;
        collider.isTrigger = trigger;
        return go;
    }

    public static OnStateCallBack Callback(params string[] enterEvents)
    {
        // Update and exit lists are empty arrays rather than null, so only the given enter events
        // run.
        return new OnStateCallBack { stateEnterEvent = enterEvents, stateUpdateEvent = new string[0], stateExitEvent = new string[0] };
    }

    public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, int? argument = null)
    {
        var button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        // The optional int goes to the listener; the interface's Panel buttons pass 1 to 4 this
        // way.
        button.onClick.AddPersistentListener(target, method, argument);
        return button;
    }
}
