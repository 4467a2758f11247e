// Stand-in for Unity UI (com.unity.ugui): widgets and layout, no rendering. Not Unity; see README.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value; }
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor;
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] ColorBlock m_Colors;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
        /// <summary>
        /// Unity's Selectable does not override IsActive. Here a non-interactable control reports
        /// inactive, so IsActive gives false where Unity gives true.
        /// </summary>
        public override bool IsActive() => base.IsActive() && interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>A click presses only an active, interactable button.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored, so any pointer button presses it. Unity's Button and Toggle
            // react only to the left button.
            if (IsActive()) onClick.Invoke();
        }
    }

    /// <summary>In a group, a toggle switched on turns the others off; the group's last one on stays on unless allowSwitchOff.</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group?.UnregisterToggle(this);
                m_Group = value;
                m_Group?.RegisterToggle(this);
                if (m_IsOn && Grouped) m_Group.NotifyToggleOn(this);
            }
        }

        public bool isOn { get => m_IsOn; set => Set(value, true); }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        /// <summary>The group acts only while it and the toggle are active and enabled, as in Unity.</summary>
        bool Grouped => m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled;

        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            if (!value && Grouped && !m_Group.allowSwitchOff && !m_Group.ActiveToggles().Any(t => t != this)) return;
            m_IsOn = value;
            if (value && Grouped) m_Group.NotifyToggleOn(this, notify);
            if (notify) onValueChanged.Invoke(value);
        }

        internal void SetFromGroup(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (notify) onValueChanged.Invoke(value);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff;

        public void RegisterToggle(Toggle toggle)
        {
            if (!toggles.Contains(toggle)) toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle) => toggles.Remove(toggle);

        public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t && t.isOn).ToArray();

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var other in toggles.ToArray())
                if (other != toggle && other)
                    other.SetFromGroup(false, sendCallback);
        }

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            foreach (var toggle in toggles.ToArray())
                if (toggle) toggle.SetFromGroup(false, sendCallback);
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1;
        [SerializeField] float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
        public float value { get => m_Value; set => Set(value, true); }

        public void SetValueWithoutNotify(float input) => Set(input, false);

        void Set(float input, bool notify)
        {
            var clamped = Mathf.Clamp(input, m_MinValue, System.Math.Max(m_MinValue, m_MaxValue));
            if (clamped == m_Value) return;
            m_Value = clamped;
            if (notify) onValueChanged.Invoke(m_Value);
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        public Text textComponent;
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get => m_Text;
            set
            {
                if (m_Text == value) return;
                m_Text = value ?? "";
                onValueChanged.Invoke(m_Text);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// This is a plain stored number. In Unity it is computed from the content and viewport
        /// bounds, and setting it moves the content.
        /// </summary>
        public float verticalNormalizedPosition { get; set; }
    }

    public interface ILayoutElement
    {
        float preferredHeight { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutSelfController : ILayoutController { }

    public class LayoutElement : UIBehaviour, ILayoutElement
    {
        [SerializeField] float m_PreferredHeight = -1;
        public virtual float preferredHeight { get => m_PreferredHeight; set => m_PreferredHeight = value; }
    }

    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        /// <summary>
        /// Empty, so the rect is never resized; Unity's ContentSizeFitter sizes it to its content.
        /// </summary>
        public void SetLayoutHorizontal() { }
        public void SetLayoutVertical() { }
    }

    public abstract class LayoutGroup : UIBehaviour, ILayoutController
    {
        /// <summary>
        /// Empty, so layout groups never place their children; Unity's layout groups position and
        /// size them.
        /// </summary>
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    /// <summary>Marked rects are laid out at the end of the frame, or at once by Canvas.ForceUpdateCanvases.</summary>
    public static class LayoutRebuilder
    {
        static readonly List<RectTransform> marked = new List<RectTransform>();

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            // The given rect itself is queued. Unity walks up to the outermost parent that has a
            // layout group and rebuilds from there.
            if (!marked.Contains(rect)) marked.Add(rect);
        }

        internal static void RebuildAll(bool run = true)
        {
            var batch = marked.ToArray();
            marked.Clear();
            if (!run) return;
            foreach (var rect in batch.Where(r => r))
            {
                // Only the marked rect's own controllers run. Unity also lays out its children.
                var controllers = rect.gameObject.GetComponents<ILayoutController>().Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).ToArray();
                foreach (var c in controllers) c.SetLayoutHorizontal();
                foreach (var c in controllers) c.SetLayoutVertical();
            }
        }
    }
}
