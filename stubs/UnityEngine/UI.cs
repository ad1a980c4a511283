// A stand-in for Unity: UI components, the event system, pointer triggers and Unity events. They
// keep their data and run their listeners; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void Invoke() { foreach (var l in _listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var l in _listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : Behaviour
    {
        /// <summary>The Image on the same object.</summary>
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        bool _isOn;
        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        float _value;
        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float value
        {
            get => _value;
            set
            {
                if (_value == value) return;
                // No clamp: Unity keeps the value within minValue and maxValue, 0 to 1 by default.
                _value = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public enum EventTriggerType { PointerEnter, PointerExit }

    public class EventSystem : Behaviour
    {
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        /// <summary>As Unity's input module: when the submit button goes down, presses the selected object.</summary>
        void Update()
        {
            GameObject selected = currentSelectedGameObject;
            // The submit button is fixed to Menu_Select here, where Unity's input module reads a
            // configurable submit button, Submit by default.
            if (!Input.GetButtonDown("Menu_Select") || selected == null || !selected.activeInHierarchy) return;
            Press(selected);
        }

        /// <summary>Host side too: presses the object as a click does, running an enabled Button's onClick or flipping an enabled Toggle; false when it has neither.</summary>
        public static bool Press(GameObject target)
        {
            var button = target.GetComponent<Button>();
            var toggle = target.GetComponent<Toggle>();
            if (button != null && button.enabled) button.onClick.Invoke();
            else if (toggle != null && toggle.enabled) toggle.isOn = !toggle.isOn;
            else return false;
            return true;
        }
    }

    public class EventTrigger : Behaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; } = new List<Entry>();

        /// <summary>Host side: runs the entries of that kind, as the pointer would.</summary>
        public void Fire(EventTriggerType type)
        {
            foreach (var e in triggers.ToArray())
                if (e.eventID == type) e.callback.Invoke(new BaseEventData());
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    using UnityEngine;

    /// <summary>
    /// These image effects have empty bodies and change nothing on screen, unlike the real effects.
    /// </summary>
    public class Blur : MonoBehaviour { }

    public class ScreenSpaceAmbientOcclusion : MonoBehaviour { }

    public class MotionBlur : MonoBehaviour { }

    public class Fisheye : MonoBehaviour
    {
        public float strengthX = 0.05f;
        public float strengthY = 0.05f;
    }
}
