// Stand-in for TextMesh Pro (com.unity.textmeshpro): text, input field and dropdown, no rendering. Not TextMesh Pro; see README.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64 }

    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        [SerializeField] float m_fontSize = 36;
        [SerializeField] FontStyles m_fontStyle;

        /// <summary>
        /// Setting the text only stores the string here; TextMesh Pro also marks the text for a
        /// layout and mesh rebuild.
        /// </summary>
        public virtual string text { get => m_text; set => m_text = value; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public FontStyles fontStyle { get => m_fontStyle; set => m_fontStyle = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>One field has the focus at a time, from the frame after it is activated; losing it ends the edit (onEndEdit).</summary>
    public class TMP_InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        static TMP_InputField focused;
        static int focusedAt;

        [SerializeField] string m_Text = "";
        public TMP_Text textComponent;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get => m_Text;
            set
            {
                if (m_Text == (value ?? "")) return;
                SetTextWithoutNotify(value);
                onValueChanged.Invoke(m_Text);
            }
        }

        public void SetTextWithoutNotify(string input)
        {
            m_Text = input ?? "";
            if (textComponent != null) textComponent.text = m_Text;
        }

        public bool isFocused => focused == this && Time.frameCount > focusedAt && isActiveAndEnabled;

        public void ActivateInputField()
        {
            if (focused == this) return;
            if (focused) focused.DeactivateInputField();
            focused = this;
            focusedAt = Time.frameCount;
        }

        public void DeactivateInputField()
        {
            if (focused != this) return;
            focused = null;
            onEndEdit.Invoke(m_Text);
        }
    }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text) => this.text = text;
            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] int m_Value;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        public int value
        {
            get => m_Value;
            set
            {
                var clamped = Math.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (clamped == m_Value) return;
                m_Value = clamped;
                onValueChanged.Invoke(m_Value);
            }
        }

        /// <summary>Redraws the caption; there is no renderer.</summary>
        public void RefreshShownValue() { }
    }
}
