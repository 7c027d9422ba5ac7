// Stand-in for Unity's UI package (UnityEngine.UI: Graphic, Text, Image, Selectable, Button, Slider,
// Toggle), its event system (UnityEngine.EventSystems: EventSystem, BaseEventData,
// StandaloneInputModule) and TextMesh Pro's TMPro.TextMeshProUGUI. Nothing is drawn or pointed at;
// the selection, clicks by the submit button, and value changes are real.
//
// The selection: EventSystem.current is the EventSystem last enabled (set in its Awake and OnEnable,
// given up when it is disabled or destroyed). While no scene EventSystem is current, current is a
// hidden default EventSystem that belongs to no object and is never destroyed, so Select() in a scene
// without an EventSystem still records the selection, and EventSystem.current is never null.
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get
            {
                var rect = GetComponent<RectTransform>();
                if (rect == null)
                    rect = gameObject.AddComponent<RectTransform>();
                return rect;
            }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        public void Select()
        {
            EventSystems.EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(EventSystems.BaseEventData eventData)
        {
        }

        // Interactable itself, and no CanvasGroup above it (or on it) switches interaction off.
        internal bool IsInteractable()
        {
            if (!interactable)
                return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                    return false;
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        float m_Value;

        // Kept between minValue and maxValue; a change raises onValueChanged.
        public float value
        {
            get { return m_Value; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped == m_Value)
                    return;
                m_Value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (value == m_IsOn)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class EventSystem : MonoBehaviour
    {
        static EventSystem s_Current;
        static EventSystem s_Default;

        GameObject m_Selected;

        public static EventSystem current
        {
            get
            {
                if (s_Current != null && s_Current.isActiveAndEnabled)
                    return s_Current;
                if (ReferenceEquals(s_Default, null))
                    s_Default = new EventSystem();
                return s_Default;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_Selected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            m_Selected = selected;
        }

        void Awake()
        {
            s_Current = this;
        }

        void OnEnable()
        {
            s_Current = this;
        }

        void OnDisable()
        {
            if (ReferenceEquals(s_Current, this))
                s_Current = null;
        }

        void OnDestroy()
        {
            if (ReferenceEquals(s_Current, this))
                s_Current = null;
        }
    }

    public class StandaloneInputModule : MonoBehaviour
    {
        public string submitButton = "Submit";

        // Runs only while enabled on an active object: the submit button clicks the selected
        // button if it is shown and can be used.
        void Update()
        {
            if (!Input.GetButtonDown(submitButton))
                return;
            var selected = EventSystem.current.currentSelectedGameObject;
            if (selected == null || !selected.activeInHierarchy)
                return;
            var button = selected.GetComponent<Button>();
            if (button != null && button.isActiveAndEnabled && button.IsInteractable())
                button.onClick.Invoke();
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
    }
}
