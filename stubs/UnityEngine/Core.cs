// Stand-in for the Unity engine's core: objects, components, life cycle, frames, coroutines, scenes, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenu : Attribute { public string fileName, menuName; }

    // The frame loop that Unity runs; the host drives it.
    public static class Engine
    {
        public static Action<string> Output = Console.WriteLine;
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        public static string SceneName;
        public static List<GameObject> Objects => objects.Where(go => go).ToList();
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Action> nextFrame = new List<Action>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        internal static string pendingScene;
        internal static bool building;
        internal static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) Kill(go);
            objects.Clear(); components.Clear(); nextFrame.Clear(); destroyQueue.Clear(); routines.Clear();
            Physics2D.pairs.Clear();
            pendingScene = SceneName = null;
            frame = 0;
        }

        public static void NextFrame(Action action) => nextFrame.Add(action);

        public static void Log(object message) => Output(message?.ToString());

        // Runs a script's code as Unity does: an exception is printed and the frame goes on.
        public static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Exception(e); }
        }

        public static void Exception(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Output("Exception: " + e);
        }

        public static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
            }
            return methods[(type, name)] = found;
        }

        public static void Call(object target, MethodInfo method, params object[] args)
        {
            if (method != null) Run(() => method.Invoke(target, method.GetParameters().Length == 0 ? null : args));
        }

        // The Starts that are due; what a Start creates gets its own Start in the same pass.
        public static void Starts()
        {
            List<MonoBehaviour> starting;
            while ((starting = Live<MonoBehaviour>().Where(b => !b.started && b.isActiveAndEnabled).ToList()).Count > 0)
            {
                foreach (MonoBehaviour b in starting.Where(b => !b.started))
                {
                    b.started = true;
                    Call(b, Method(b.GetType(), "Start"));
                }
            }
        }

        public static void Frame()
        {
            frame++;
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadNow(scene);
            }
            List<Action> actions = nextFrame;
            nextFrame = new List<Action>();
            foreach (Action action in actions) Run(action);
            Starts();
            // Physics steps once per frame with the fixed deltaTime, and no FixedUpdate or
            // LateUpdate message is ever sent, unlike Unity.
            Physics2D.Step();
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.started).ToList())
            {
                if (b.isActiveAndEnabled) Call(b, Method(b.GetType(), "Update"));
            }
            foreach (var r in routines.ToList())
            {
                if (routines.Contains(r) && r.at <= Time.time) Resume(r);
            }
            foreach (Animator a in Live<Animator>().ToList())
            {
                if (a.isActiveAndEnabled) a.Tick();
            }
            List<Object> dead = destroyQueue;
            destroyQueue = new List<Object>();
            foreach (Object o in dead) Kill(o);
        }

        internal static IEnumerable<T> Live<T>() where T : Component => components.OfType<T>().Where(c => c);

        internal static void Resume((MonoBehaviour owner, IEnumerator routine, float at) r)
        {
            routines.Remove(r);
            if (!r.owner || !r.owner.gameObject.activeInHierarchy) return;
            bool more = false;
            Run(() => more = r.routine.MoveNext());
            if (!more) return;
            // Any yield other than WaitForSeconds, a nested coroutine included, resumes on the
            // next frame, since 0.01 is under one 0.02 step; Unity waits for a yielded coroutine
            // to finish.
            float wait = r.routine.Current is WaitForSeconds w ? w.seconds : 0.01f;
            routines.Add((r.owner, r.routine, Time.time + wait - 0.001f));
        }

        static void LoadNow(string scene)
        {
            foreach (GameObject go in objects.Where(go => go.transform.parent == null && !go.persistent).ToList()) Kill(go);
            Physics2D.pairs.Clear();
            SceneName = scene;
            Output("Scene: " + scene);
            building = true;
            try { Scenes[scene](); }
            finally { building = false; }
            foreach (GameObject go in objects.ToList()) Wake(go);
        }

        // Awake for each behaviour of an active object that has not had it.
        internal static void Wake(GameObject go)
        {
            if (building || !go || !go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                Call(b, Method(b.GetType(), "Awake"));
            }
        }

        /// <summary>
        /// Destroying sends neither OnDisable nor OnDestroy, which Unity sends to the destroyed
        /// behaviours.
        /// </summary>
        internal static void Kill(Object o)
        {
            if (o is Component c)
            {
                c.dead = true;
                c.gameObject.components.Remove(c);
                components.Remove(c);
                return;
            }
            if (!(o is GameObject go) || go.dead) return;
            foreach (Transform child in go.transform.children.ToList()) Kill(child.gameObject);
            go.dead = true;
            go.transform.parent?.children.Remove(go.transform);
            foreach (Component component in go.components) component.dead = true;
            components.RemoveAll(c => c.gameObject == (object)go);
            objects.Remove(go);
        }

        // Instantiate: the hierarchy is copied, then the serialized fields of each component, as Unity does.
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            try
            {
                GameObject copy = CloneTree(original, map);
                foreach (var pair in map.Where(p => p.Key is Component).ToList()) CopyFields(pair.Key, pair.Value, map);
                return copy;
            }
            finally { building = wasBuilding; }
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform ? typeof(RectTransform) : null) { tag = original.tag, activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in original.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && Serialized(f.FieldType))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
                    }
                }
            }
        }

        internal static bool Serialized(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsValueType && t.Namespace == "UnityEngine") || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && Serialized(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]))
            || (t.IsClass && t.IsSerializable && !t.IsGenericType && t != typeof(object));

        static object CopyValue(object value, Type t, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object inside) ? inside : o;
            if (value == null || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return value;
            if (value is IList list)
            {
                Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList copy = t.IsArray ? Array.CreateInstance(element, list.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < list.Count; i++)
                {
                    object item = CopyValue(list[i], element, map);
                    if (t.IsArray) copy[i] = item; else copy.Add(item);
                }
                return copy;
            }
            object instance = Activator.CreateInstance(t);
            CopyFields(value, instance, map);
            return instance;
        }

        // Serialized lists, arrays and classes are never null on a new component.
        internal static void FillEmpty(object target)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.GetValue(target) == null && !typeof(Object).IsAssignableFrom(ft) && ft != typeof(string) && Serialized(ft))
                    {
                        f.SetValue(target, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                    }
                }
            }
        }
    }

    public class Object
    {
        internal bool dead;
        internal bool persistent;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.dead, bNull = b is null || b.dead;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.dead;

        public static void Destroy(Object o)
        {
            if (o) Engine.destroyQueue.Add(o);
        }

        public static void DontDestroyOnLoad(Object o) => (o is Component c ? c.gameObject : o).persistent = true;

        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            GameObject copy = Engine.Clone(source);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            foreach (Transform t in copy.GetComponentsInChildren<Transform>(true)) Engine.Wake(t.gameObject);
            // For a component original this gives the copy's first component of that type, which
            // is the clone of the given one only when the object holds one of that type; Unity
            // returns the clone of the given component.
            return original is Component ? copy.GetComponent(original.GetType()) as T : copy as T;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            T copy = Instantiate(original, parent);
            Transform t = copy is Component c ? c.transform : (copy as GameObject).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Component => Engine.Live<T>().Where(c => c.gameObject.activeInHierarchy).ToArray();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public string tag = "Untagged";
        public bool activeSelf = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in components.Where(t => t != null && t != typeof(RectTransform))) AddComponent(t);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only Awake runs on activation here; OnEnable and OnDisable are never sent, unlike Unity,
        /// which sends them when an object is activated or deactivated.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            foreach (Transform t in GetComponentsInChildren<Transform>(true)) Engine.Wake(t.gameObject);
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Engine.components.Add(c);
            Engine.FillEmpty(c);
            if (c is MonoBehaviour) Engine.Wake(this);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            return components.OfType<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        /// <summary>
        /// A message no behaviour handles is dropped silently; Unity's default
        /// SendMessageOptions.RequireReceiver logs an error then.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = Engine.Method(b.GetType(), methodName);
                if (m != null) Engine.Call(b, m, value);
            }
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy && !go.dead);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(go => go.tag == tag && go.activeInHierarchy && !go.dead).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Engine.Resume((this, routine, 0));
            return new Coroutine();
        }

        public static void print(object message) => Engine.Log(message);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Makes a plain instance without calling Awake or OnEnable, which Unity's CreateInstance
        /// calls.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }
    public class Coroutine { }
    public class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

    public static class Time
    {
        /// <summary>
        /// A constant step of 0.02 seconds, so Time.time is the frame count × 0.02 (frame 50 gives
        /// 1 second); Unity's deltaTime varies from frame to frame.
        /// </summary>
        public const float deltaTime = 0.02f;
        public static float time => Engine.frame * deltaTime;
    }

    public static class Resources
    {
        // Prefabs are those the host registered; a sprite is a blank placeholder named after its file.
        public static T Load<T>(string path) where T : Object
        {
            if (!Engine.Assets.TryGetValue(path, out Object asset) && typeof(T) == typeof(Sprite))
            {
                Engine.Assets[path] = asset = new Sprite { name = path.Split('/').Last() };
            }
            return asset as T;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
