// Stand-in for the Unity engine: events, UI components holding state and firing their events,
// TextMeshPro texts and the event system. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToList()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg) { foreach (var c in calls.ToList()) c(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { public BaseEventData(EventSystem system) { } }
    public class PointerEventData : BaseEventData { public PointerEventData(EventSystem system) : base(system) { } }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        void OnEnable() => current = this;
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;

        /// <summary>Lines (wrapped at the rect's width, half a font size a character) times the font size.</summary>
        public float preferredHeight
        {
            get
            {
                float width = rectTransform.sizeDelta.x;
                int lines = (text ?? "").Split('\n').Sum(l => width <= 0 ? 1 : Math.Max(1, (int)Math.Ceiling(l.Length * fontSize * 0.5f / width)));
                return lines * fontSize;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        /// <summary>
        /// No pointer input exists here, so onClick fires only when code invokes it. In Unity,
        /// clicking an interactable button invokes it.
        /// </summary>
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        string textValue = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        /// <summary>
        /// This stub never fires onEndEdit. In Unity, it fires when editing of the field ends.
        /// </summary>
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public Graphic placeholder { get; set; }
        public Text textComponent { get; set; }

        /// <summary>Setting a different text fires onValueChanged, as in the engine.</summary>
        public string text
        {
            get => textValue;
            set
            {
                value ??= "";
                if (textValue == value) return;
                textValue = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public Vector2 normalizedPosition { get; set; } = new Vector2(0, 1);
        public float verticalNormalizedPosition { get => normalizedPosition.y; set => normalizedPosition = new Vector2(normalizedPosition.x, value); }
    }

    public class Scrollbar : Selectable
    {
        public float value { get; set; }
    }

    public class LayoutElement : Behaviour
    {
        public float minWidth { get; set; } = -1;
        public float preferredHeight { get; set; } = -1;
    }

    public static class LayoutUtility
    {
        /// <summary>The largest preferred height among the object's layout element, text and input text.</summary>
        public static float GetPreferredHeight(RectTransform rect)
        {
            float h = 0;
            var le = rect.GetComponent<LayoutElement>();
            if (le != null) h = Math.Max(h, le.preferredHeight);
            var text = rect.GetComponent<Text>();
            if (text != null) h = Math.Max(h, text.preferredHeight);
            var input = rect.GetComponent<InputField>();
            if (input?.textComponent != null) h = Math.Max(h, input.textComponent.preferredHeight);
            return h;
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        string textValue = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public OnChangeEvent onEndEdit { get; set; } = new OnChangeEvent();
        public string text
        {
            get => textValue;
            set { value ??= ""; if (textValue == value) return; textValue = value; onValueChanged.Invoke(value); }
        }
    }
}
