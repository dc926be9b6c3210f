// Stand-in for Unity's built-in components: Transform, 2D physics, Animator, camera, audio, rendering and screen input.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => m_parent; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 lossyScale => m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);

        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.TransformPoint(localPosition);
            set
            {
                if (m_parent == null) { localPosition = value; return; }
                Vector3 v = Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position), s = m_parent.lossyScale;
                localPosition = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
            }
        }

        public Quaternion rotation
        {
            get => m_parent == null ? localRotation : m_parent.rotation * localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 right
        {
            get => rotation * Vector3.right;
            set => rotation = new Quaternion(MathF.Atan2(value.y, value.x) * 180 / MathF.PI);
        }

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (p == m_parent) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            m_parent?.children.Remove(this);
            m_parent = p;
            p?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            Vector3 s = p == null ? Vector3.one : p.lossyScale;
            localScale = new Vector3(Div(scale.x, s.x), Div(scale.y, s.y), Div(scale.z, s.z));
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.x, r.y));
            corners[1] = TransformPoint(new Vector3(r.x, r.y + r.height));
            corners[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height));
            corners[3] = TransformPoint(new Vector3(r.x + r.width, r.y));
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Returns the world point's x and y unchanged and ignores the camera, unlike Unity, which
        /// projects the point through the camera onto the screen.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera camera, Vector3 worldPoint) => worldPoint;
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Velocity changes only through AddForce here, taken as force × deltaTime with no mass,
        /// and no gravity or drag acts, unlike Unity's Rigidbody2D, whose default gravity scale
        /// pulls a dynamic body down.
        /// </summary>
        public Vector2 velocity;
        public void AddForce(Vector2 force) => velocity += force * Time.deltaTime;
    }

    // A circle of radius × scale around its offset, which turns and scales with its object; a trigger or not.
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
        public Vector2 offset;
        public bool isTrigger;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    internal static class Physics2D
    {
        internal static HashSet<(Collider2D a, Collider2D b)> pairs = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step()
        {
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>().Where(r => r.gameObject.activeInHierarchy).ToList())
            {
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            // Contacts are found between any two active circles, with or without a Rigidbody2D,
            // and bodies pass through each other; Unity reports a contact only when one of the two
            // has a Rigidbody2D, and pushes solid dynamic bodies apart.
            List<Collider2D> colliders = Engine.Live<Collider2D>().Where(c => c.isActiveAndEnabled).ToList();
            Vector3[] centres = colliders.Select(c => c.transform.TransformPoint(c.offset)).ToArray();
            float[] radii = colliders.Select(Radius).ToArray();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((centres[i] - centres[j]).magnitude <= radii[i] + radii[j] && !Inside(a.transform, b.transform) && !Inside(b.transform, a.transform))
                    {
                        touching.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in touching)
            {
                bool enter = !pairs.Contains((a, b));
                if (a.isTrigger || b.isTrigger)
                {
                    if (enter) Both(a, b, "OnTriggerEnter2D", c => c);
                    Both(a, b, "OnTriggerStay2D", c => c);
                }
                else if (enter)
                {
                    // Only the entering contact is reported for solid colliders; Unity also sends
                    // OnCollisionStay2D and OnCollisionExit2D.
                    Both(a, b, "OnCollisionEnter2D", c => new Collision2D { gameObject = c.gameObject });
                }
            }
            foreach (var (a, b) in pairs.Where(p => !touching.Contains(p) && (p.a.isTrigger || p.b.isTrigger)))
            {
                Both(a, b, "OnTriggerExit2D", c => c);
            }
            pairs = touching;
        }

        static void Both(Collider2D a, Collider2D b, string message, Func<Collider2D, object> other)
        {
            if (a) a.SendMessage(message, other(b));
            if (b) b.SendMessage(message, other(a));
        }

        static float Radius(Collider2D c) => c.radius * Math.Max(Math.Abs(c.transform.lossyScale.x), Math.Abs(c.transform.lossyScale.y));
        static bool Inside(Transform t, Transform ancestor) => t == ancestor || (t.parent != null && Inside(t.parent, ancestor));
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // An animator controller asset: states with their behaviours, transitions on parameter values,
    // and an optional length after which a state re-enters itself.
    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorState> states = new List<AnimatorState>();

        public AnimatorState AddState(string name, float length, params StateMachineBehaviour[] behaviours)
        {
            var state = new AnimatorState { name = name, length = length, behaviours = behaviours };
            states.Add(state);
            return state;
        }
    }

    // After its length a state goes to exitTo (itself when none); while in it, the component of type enables is on.
    public class AnimatorState
    {
        public string name, exitTo;
        public float length;
        public Type enables;
        public StateMachineBehaviour[] behaviours;
        public List<(string to, (string parameter, bool value)[] conditions)> transitions = new List<(string, (string, bool)[])>();
        public AnimatorState To(string to, params (string, bool)[] conditions) { transitions.Add((to, conditions)); return this; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        HashSet<string> triggers = new HashSet<string>();
        AnimatorState state;
        float enteredAt;
        int born = Engine.frame;
        string next;

        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetTrigger(string name) { parameters[name] = true; triggers.Add(name); }
        public void Play(string stateName) => next = stateName;

        internal void Tick()
        {
            if (runtimeAnimatorController == null || born == Engine.frame) return;
            List<AnimatorState> states = runtimeAnimatorController.states;
            AnimatorState target = states.FirstOrDefault(s => s.name == next) ?? (state == null ? states[0] : null);
            next = null;
            if (target == null)
            {
                var transition = state.transitions.FirstOrDefault(t => t.conditions.All(c => GetBool(c.parameter) == c.value));
                if (transition.to != null)
                {
                    foreach (var c in transition.conditions.Where(c => triggers.Remove(c.parameter))) parameters.Remove(c.parameter);
                    target = states.First(s => s.name == transition.to);
                }
                else if (state.length > 0 && Time.time - enteredAt >= state.length - 0.001f)
                {
                    target = states.FirstOrDefault(s => s.name == state.exitTo) ?? state;
                }
            }
            if (target != null)
            {
                if (state != null) Each(b => b.OnStateExit(this, new AnimatorStateInfo(), 0));
                Enable(false);
                state = target;
                enteredAt = Time.time;
                Enable(true);
                Each(b => b.OnStateEnter(this, new AnimatorStateInfo(), 0));
            }
            Each(b => b.OnStateUpdate(this, new AnimatorStateInfo(), 0));
        }

        void Enable(bool on)
        {
            if (state?.enables != null) ((Behaviour)GetComponent(state.enables)).enabled = on;
        }

        void Each(Action<StateMachineBehaviour> call)
        {
            foreach (StateMachineBehaviour b in state.behaviours) Engine.Run(() => call(b));
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float unit = 2 * orthographicSize / Screen.height;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, unlike Unity, where these read the current window or display
        /// size.
        /// </summary>
        public const int width = 1920, height = 1080;
    }

    public static class Input
    {
        /// <summary>
        /// A field the host sets; in Unity it is a read-only property filled from the mouse.
        /// </summary>
        public static Vector3 mousePosition;
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class AudioListener : Behaviour { }
    /// <summary>
    /// Play does nothing here, while Unity's plays the clip.
    /// </summary>
    public class AudioSource : Behaviour { public AudioClip clip; public void Play() { } }
    public class SpriteRenderer : Component { public Sprite sprite; public Color color = Color.white; }
    public class Canvas : Behaviour { public Camera worldCamera; public int sortingOrder; }
    public class CanvasGroup : Component { public float alpha = 1; public bool blocksRaycasts = true, interactable = true; }
}
