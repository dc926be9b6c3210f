// The start: does Unity's part (scenes, prefabs, frames, input) and reads typed commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;
using Photon.Realtime;

public static class Host
{
    public static void Main()
    {
        // Start runs once; each later line then runs inside Engine.Run until ReadLine returns null
        // at the end of input.
        Start();
        string line;
        while ((line = Console.ReadLine()) != null) Engine.Run(() => Run(line));
    }

    // Builds the prefabs and loads StartScene, from a clean engine and server.
    public static void Start()
    {
        // PhotonNetwork.Reset clears the rooms and makes a new local player. Prefabs are built
        // before Register, so the scene builders can use them when a scene loads.
        Engine.Reset();
        PhotonNetwork.Reset();
        Prefabs.Build();
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("StartScene");
        Engine.Frame();
    }

    // A command comes in a later frame, as input does in Unity: after the Starts that are due.
    public static void Run(string line)
    {
        // An empty or all-space line gives no words and is ignored.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        Engine.Starts();
        // numbers[k] parses words[k + 1], and a word that is not a number gives NaN. For "click
        // Planet 2", numbers is [NaN, 2], so numbers[1] picks the second Planet.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        switch (words[0])
        {
            case "type":
                // Sets the field's text to every word after the name, joined by single spaces.
                Find(words[1]).GetComponent<TMP_InputField>().text = string.Join(" ", words.Skip(2));
                break;
            case "click":
                Find(words[1], words.Length > 2 ? (int)numbers[1] : 1).GetComponent<Button>().onClick.Invoke();
                break;
            case "move":
                // Every enabled PlayerInput gets the same vector; the player prefabs' inputs start
                // disabled and are skipped.
                foreach (PlayerInput input in UnityEngine.Object.FindObjectsOfType<PlayerInput>().Where(p => p.enabled)) input.Move(new Vector2(numbers[0], numbers[1]));
                break;
            case "wait":
                // Turns numbers[0] seconds into whole frames: with deltaTime 0.02, "wait 1" runs
                // 50 frames. A missing or non-number argument gives NaN, and no frames run.
                for (int i = 0; i < Math.Round(numbers[0] / Time.deltaTime); i++) Engine.Frame();
                break;
            case "room":
                PhotonNetwork.AddRoom(words[1], words.Skip(2).Select(name => new Player { NickName = name }).ToArray());
                break;
            case "look":
                // With a name, lists each active object of that name. Without one, it lists root
                // objects, sprites, and texts that are not empty.
                foreach (GameObject go in Engine.Objects.Where(go => go.activeInHierarchy && (words.Length > 1 ? go.name == words[1] : go.transform.parent == null || go.GetComponent<SpriteRenderer>() || go.GetComponent<TMP_Text>()?.text.Length > 0)))
                {
                    Vector3 p = go.transform.position;
                    // Positions show at most two decimals, so an object at (3.5, -2) prints as
                    // "(3.5, -2)"; a text component adds its text after a space.
                    Engine.Log(string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.##}, {2:0.##}){3}", go.name, p.x, p.y, go.GetComponent<TMP_Text>() is TMP_Text t ? " " + t.text : ""));
                }
                break;
            default:
                // Any other command is a pointer kind, as in "drag Joystick 2 10 20". extra counts
                // the words after the name; an odd count starts with the index, and the last two
                // words, when there are two or more, are the point. Here extra is 3, so the second
                // Joystick gets (10, 20).
                int extra = words.Length - 2;
                Point(words[0], Find(words[1], extra % 2 == 1 ? (int)numbers[1] : 1), extra >= 2 ? new Vector2(numbers[^2], numbers[^1]) : (Vector2?)null);
                break;
        }
    }

    // A pointer event at a screen point to the object's handlers, as the event system delivers it.
    public static void Point(string kind, GameObject target, Vector2? at = null)
    {
        // With no point given, the object's world position stands in as the screen point.
        Vector2 position = at ?? (Vector2)target.transform.position;
        // Set before any handler runs, so handlers that read Input.mousePosition see the same
        // point.
        Input.mousePosition = position;
        var data = new PointerEventData { position = position };
        foreach (Component c in target.GetComponents<Component>())
        {
            // Each component's handler runs in its own Engine.Run. An unknown kind matches no case
            // and does nothing.
            Engine.Run(() =>
            {
                if (kind == "down" && c is IPointerDownHandler d) d.OnPointerDown(data);
                if (kind == "drag" && c is IDragHandler g) g.OnDrag(data);
                if (kind == "up" && c is IPointerUpHandler u) u.OnPointerUp(data);
                if (kind == "enter" && c is IPointerEnterHandler e) e.OnPointerEnter(data);
                if (kind == "exit" && c is IPointerExitHandler x) x.OnPointerExit(data);
            });
        }
    }

    // The n-th active object of that name, from 1.
    public static GameObject Find(string name, int n = 1)
    {
        // An n of 0, or one past the last match, gives null and so the exception, as does a name
        // with no active object.
        return Engine.Objects.Where(go => go.name == name && go.activeInHierarchy).ElementAtOrDefault(n - 1) ?? throw new ArgumentException("No object " + name);
    }
}
