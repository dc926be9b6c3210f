// Stand-in for Unity's events, UI, EventSystems, TextMeshPro and Input System: what the scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    // A persistent call is serialized data: it follows a clone, pointing into it.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public bool hasArgument;
        public int argument;
    }

    [Serializable]
    public class UnityEvent
    {
        public List<PersistentCall> calls = new List<PersistentCall>();
        [NonSerialized] List<Action> listeners = new List<Action>();

        public void AddListener(Action call) => listeners.Add(call);

        public void AddPersistentListener(Object target, string method, int? argument = null)
        {
            calls.Add(new PersistentCall { target = target, method = method, hasArgument = argument.HasValue, argument = argument ?? 0 });
        }

        public void Invoke(params object[] args)
        {
            foreach (PersistentCall call in calls)
            {
                if (call.target) Engine.Call(call.target, Engine.Method(call.target.GetType(), call.method), call.hasArgument ? new object[] { call.argument } : args);
            }
            foreach (Action listener in listeners.ToArray()) Engine.Run(listener);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { public Sprite sprite; public Color color = Color.white; }
    public class Button : Behaviour { public Events.UnityEvent onClick = new Events.UnityEvent(); }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public Vector2 position; }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext
        {
            internal Vector2 value;
            /// <summary>
            /// Only T = Vector2 works here: any other T throws InvalidCastException when unboxed,
            /// whereas the Input System reads whatever value type the control has.
            /// </summary>
            public T ReadValue<T>() where T : struct => (T)(object)value;
        }
    }

    // Its Move action calls the persistent calls of onMove.
    public class PlayerInput : Behaviour
    {
        public Events.UnityEvent onMove = new Events.UnityEvent();
        public void Move(Vector2 value) => onMove.Invoke(new InputAction.CallbackContext { value = value });
    }
}

namespace TMPro
{
    using UnityEngine;

    // Drawing a text is printing it: each change prints "name: text".
    public class TMP_Text : Behaviour
    {
        [SerializeField] string m_text = "";
        public Color color = Color.white;

        public string text
        {
            get => m_text;
            set
            {
                if (value == m_text) return;
                m_text = value;
                if (!Engine.building && gameObject.activeInHierarchy) Engine.Log(name + ": " + value);
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
    public class TMP_InputField : Behaviour { public string text = ""; }
}
