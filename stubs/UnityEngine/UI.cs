// Stand-in for Unity's UI: events (UnityEvent, persistent listeners), Button, Toggle, Slider, Image, Text, CanvasGroup, pointer handlers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// UI events call their inspector bindings by reflection and then their runtime listeners; the
    /// widgets only store values and raise those events when set.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // An inspector binding: call `methodName` on `target` when the event fires. Instantiate remaps `target` into the clone.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> persistentCalls = new List<PersistentCall>();

        // The type of the event's argument, or null for an event without one.
        private protected virtual System.Type ArgType => null;

        // Binds the event to a method of `target` (no parameters, or the event's one argument; public or not).
        public void AddPersistentListener(Object target, string methodName)
        {
            if (target is null) throw new ArgumentNullException(nameof(target));
            if (FindMethod(target.GetType(), methodName) == null)
                throw new ArgumentException($"{target.GetType().Name} has no method {methodName}() to bind to this event");
            (persistentCalls ??= new List<PersistentCall>()).Add(new PersistentCall { target = target, methodName = methodName });
        }

        private protected void InvokePersistent(object arg)
        {
            if (persistentCalls == null) return;
            foreach (var call in persistentCalls.ToArray())
            {
                if (call == null || call.target == null) continue;   // unset or destroyed target
                var method = FindMethod(call.target.GetType(), call.methodName)
                    ?? throw new MissingMethodException(call.target.GetType().Name, call.methodName);
                var args = method.GetParameters().Length == 0 ? null : new[] { arg };
                method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        // A method taking the event's argument is preferred over a parameterless one; the most derived type wins.
        private MethodInfo FindMethod(System.Type type, string name) =>
            (ArgType != null ? FindMethod(type, name, ArgType) : null) ?? FindMethod(type, name, null);

        private static MethodInfo FindMethod(System.Type type, string name, System.Type argType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(flags))
                {
                    if (m.Name != name) continue;
                    var ps = m.GetParameters();
                    if (argType == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType))
                        return m;
                }
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private UnityAction calls;   // runtime listeners: not serialized, so not copied by Instantiate

        public void AddListener(UnityAction call) => calls += call;

        public void Invoke()
        {
            InvokePersistent(null);
            calls?.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private UnityAction<T0> calls;

        private protected override System.Type ArgType => typeof(T0);
        public void AddListener(UnityAction<T0> call) => calls += call;

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            calls?.Invoke(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        /// <summary>
        /// Takes no argument here; Unity's constructor takes the EventSystem.
        /// </summary>
        public PointerEventData() { }
    }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine
{
    // Fades and gates a UI subtree: alpha, and whether the selectables below it take input.
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1;
        [SerializeField] private bool m_Interactable = true;

        public float alpha { get => m_Alpha; set => m_Alpha = value < 0 ? 0 : value > 1 ? 1 : value; }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        // Whether a click would reach it: enabled on an active object, interactable, and no enabled CanvasGroup
        // on it or above it that turns interaction off.
        internal bool IsInteractable()
        {
            if (!m_Interactable || !enabled || !gameObject.activeInHierarchy) return false;
            // Every CanvasGroup up to the root is checked here, whereas Unity stops climbing at a
            // group set to ignore parent groups, which this CanvasGroup lacks.
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable) return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Has no pointer or submit handling here, so onClick fires only when code invokes it; in Unity
    /// a click routed by the EventSystem fires it.
    /// </summary>
    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        // A new value is stored first, then announced.
        public bool isOn
        {
            get => m_IsOn;
            // Unity also updates the checkmark graphic and any ToggleGroup; here only the value
            // and the event change.
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                m_OnValueChanged?.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue = 0;
        [SerializeField] private float m_MaxValue = 1;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }

        // Clamps to min..max; a changed value is stored first, then announced.
        private void Set(float input)
        {
            var v = input < m_MinValue ? m_MinValue : input > m_MaxValue ? m_MaxValue : input;
            if (v == m_Value) return;
            m_Value = v;
            m_OnValueChanged?.Invoke(v);
        }
    }

    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] private float m_FillAmount = 1;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Type type { get => m_Type; set => m_Type = value; }
        public FillMethod fillMethod { get => m_FillMethod; set => m_FillMethod = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = value < 0 ? 0 : value > 1 ? 1 : value; }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
