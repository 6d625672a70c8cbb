// Stand-in for Unity's UnityEngine.UI.Selectable and its controls Button, Toggle, Slider, Scrollbar, InputField and
// Dropdown, with ColorBlock (the engine is not here); only what src/ calls. Presses and clicks that reach a control
// (through ExecuteEvents) act as in Unity; the look of its states is not drawn here.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color disabledColor { get; set; }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        public enum Transition { None = 0, ColorTint = 1 }

        bool m_Interactable = true;

        public Transition transition { get; set; } = Transition.ColorTint;
        public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.784f, 0.784f, 0.784f, 0.502f) };
        public Graphic targetGraphic { get; set; }

        /// <summary>A control that stops being interactable while selected is deselected.</summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
            }
        }

        public virtual bool IsInteractable() { return m_Interactable; }

        // The editor gives a new control the Graphic on its own object as its target.
        protected override void Awake()
        {
            base.Awake();
            if (targetGraphic == null) targetGraphic = GetComponent<Graphic>();
        }

        /// <summary>A left press selects the control in the current event system.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        bool m_IsOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        /// <summary>Setting a new value calls onValueChanged.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        float m_MinValue, m_MaxValue = 1f, m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }

        /// <summary>Kept between minValue and maxValue; a change calls onValueChanged.</summary>
        public float value { get { return m_Value; } set { Set(value); } }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        float m_Value;

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        /// <summary>The position of the handle, from 0 to 1; a change calls onValueChanged.</summary>
        public float value { get { return m_Value; } set { Set(value, true); } }

        internal void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp01(input);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        string m_Text = string.Empty;

        /// <summary>Called for each character put into the text; returning '\0' drops it.</summary>
        public OnValidateInput onValidateInput { get; set; }
        /// <summary>The longest text kept; 0 means no limit.</summary>
        public int characterLimit { get; set; }

        /// <summary>Never null. Each character passes onValidateInput, and the text is cut at characterLimit.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string input = value ?? string.Empty;
                if (onValidateInput != null)
                {
                    var sb = new System.Text.StringBuilder();
                    foreach (char c in input)
                    {
                        char r = onValidateInput(sb.ToString(), sb.Length, c);
                        if (r != 0) sb.Append(r);
                    }
                    input = sb.ToString();
                }
                if (characterLimit > 0 && input.Length > characterLimit) input = input.Substring(0, characterLimit);
                m_Text = input;
            }
        }
    }

    public class Dropdown : Selectable
    {
        /// <summary>The index of the chosen option.</summary>
        public int value { get; set; }
    }
}
