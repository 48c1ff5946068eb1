// Stand-in for Unity's UI (UnityEngine.UI) controls, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        /// <summary>
        /// Reads the Image on the same object. Unity instead returns targetGraphic cast to Image,
        /// and there the property can also be set.
        /// </summary>
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData) { if (interactable) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public ToggleGroup group { get; set; }
        /// <summary>Fires onValueChanged on a change; in a group (both active), turning on turns the others off, and
        /// the last one on stays on unless the group allows switching off.</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                var g = group;
                if (g != null && g.isActiveAndEnabled && isActiveAndEnabled && (on || (!g.AnyTogglesOn() && !g.allowSwitchOff))) { on = true; g.NotifyToggleOn(this); }
                if (on == value) onValueChanged.Invoke(on);
            }
        }
        public virtual void OnPointerClick(PointerEventData eventData) { if (interactable) isOn = !isOn; }
    }

    /// <summary>Its toggles are the active Toggles whose group is this one.</summary>
    public class ToggleGroup : UIBehaviour
    {
        IEnumerable<Toggle> toggles { get { return PlayerLoop.s_objects.SelectMany(o => o.GetComponents<Toggle>()).Where(t => t.group == this && t.isActiveAndEnabled); } }
        public bool allowSwitchOff { get; set; }
        internal void NotifyToggleOn(Toggle t) { foreach (var o in toggles.ToArray()) if (o != t) o.isOn = false; }
        public bool AnyTogglesOn() { return toggles.Any(t => t.isOn); }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();
        string t = "";
        public string text { get { return t; } set { value = value ?? ""; if (t == value) return; t = value; onValueChanged.Invoke(t); } }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }
        public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged { get; } = new DropdownEvent();
        public List<OptionData> options { get; set; } = new List<OptionData>();
        int v;
        /// <summary>Clamped to the options; fires onValueChanged on a change; ignored while there are no options.</summary>
        public int value
        {
            get { return v; }
            set { if (value == v || options.Count == 0) return; v = Math.Max(0, Math.Min(value, options.Count - 1)); onValueChanged.Invoke(v); }
        }
    }

    public class Slider : Selectable
    {
        float v, min, max = 1f;
        public float minValue { get { return min; } set { min = value; this.value = v; } }
        public float maxValue { get { return max; } set { max = value; this.value = v; } }
        /// <summary>
        /// Clamped only. This stub has no onValueChanged and no wholeNumbers rounding, while
        /// Unity's Slider fires onValueChanged on each change.
        /// </summary>
        public float value { get { return v; } set { v = Math.Max(min, Math.Min(max, value)); } }
    }

    public class Scrollbar : Selectable
    {
        float v, s = 0.2f;
        public float value { get { return v; } set { v = Math.Max(0f, Math.Min(1f, value)); } }
        public float size { get { return s; } set { s = Math.Max(0f, Math.Min(1f, value)); } }
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
        /// <summary>
        /// These bodies are empty and no drag interface is implemented, so
        /// verticalNormalizedPosition changes only when set directly. Unity's ScrollRect moves its
        /// content while dragged.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
