// Stand-in for Unity's UnityEngine.UI: screen-space Graphic, Image, Text, Button, Slider, InputField.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        internal static readonly List<Graphic> all = new List<Graphic>();
        public Color color = Color.white;
        public bool raycastTarget = true;

        internal override void OnAdded() => all.Add(this);
        internal override void OnRemoved() => all.Remove(this);
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public struct Navigation
    {
        public enum Mode { None, Horizontal, Vertical, Automatic, Explicit }
        public Mode mode;
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool isInteractable = true;
        public Graphic targetGraphic;
        public Navigation navigation = Navigation.defaultNavigation;

        public bool interactable { get { return isInteractable; } set { isInteractable = value; } }
        /// <summary>
        /// In this stub this returns only the serialized flag, while Unity's Selectable also
        /// returns false when an enclosing CanvasGroup disallows interaction.
        /// </summary>
        public bool IsInteractable() => isInteractable;

        public virtual void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);
        // A press selects what takes navigation, as Unity's Selectable does.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable() && navigation.mode != Navigation.Mode.None) Select();
        }

        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Slider : Selectable, IDragHandler
    {
        public class SliderEvent : UnityEvent<float> { }

        public float minValue;
        public float maxValue = 1;
        [SerializeField] float sliderValue;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value
        {
            get { return sliderValue; }
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (v == sliderValue) return;
                sliderValue = v;
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// This stub maps the pointer across the slider's own screen rect, left to right only,
        /// while Unity's Slider measures the press against its handle or fill container and honours
        /// its direction.
        /// </summary>
        void SetFromPointer(Vector2 position)
        {
            var r = ((RectTransform)transform).ScreenRect;
            value = minValue + Mathf.Clamp01((position.x - r.x) / r.width) * (maxValue - minValue);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable()) SetFromPointer(eventData.position);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable()) SetFromPointer(eventData.position);
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string textValue = "";
        public Text textComponent;
        public int caretPosition;
        bool focused;
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get { return textValue; }
            // This stub always raises onValueChanged, even for unchanged text, and applies no
            // validation or character limit, while Unity's InputField returns early when the text
            // is the same.
            set
            {
                textValue = value ?? "";
                caretPosition = Mathf.Clamp(caretPosition, 0, textValue.Length);
                if (textComponent != null) textComponent.text = textValue;
                onValueChanged.Invoke(textValue);
            }
        }

        public bool isFocused => focused;

        public void ActivateInputField()
        {
            if (IsInteractable()) focused = true;
        }

        public void MoveTextEnd(bool shift) => caretPosition = textValue.Length;

        // Inserts a key event's character at the caret; Backspace removes the one before it.
        public bool ProcessEvent(Event e)
        {
            if (e.keyCode == KeyCode.Backspace)
            {
                if (caretPosition == 0) return false;
                caretPosition--;
                text = textValue.Remove(caretPosition, 1);
                return true;
            }
            if (e.character == '\0') return false;
            int at = caretPosition;
            text = textValue.Insert(at, e.character.ToString());
            caretPosition = at + 1;
            return true;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            base.OnPointerDown(eventData);
            ActivateInputField();
            // In this stub any press moves the caret to the end, while Unity's InputField places
            // it at the character under the pointer.
            caretPosition = textValue.Length;
        }

        public override void OnDeselect(BaseEventData eventData) => focused = false;

        void LateUpdate()
        {
            if (!focused) return;
            foreach (var c in Input.inputString) ProcessEvent(new Event { type = EventType.KeyDown, character = c });
            if (Input.GetKeyDown(KeyCode.Backspace)) ProcessEvent(new Event { type = EventType.KeyDown, keyCode = KeyCode.Backspace });
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            foreach (var l in listeners.ToArray()) l();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0)
        {
            foreach (var l in listeners.ToArray()) l(arg0);
        }
    }
}
