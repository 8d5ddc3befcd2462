// Stand-in for UnityEngine.UI's controls: Selectable (interactable), Button (onClick), Toggle
// (isOn fires onValueChanged on a change; a group keeps one on), ToggleGroup (ActiveToggles),
// Slider (value clamped to [minValue, maxValue], onValueChanged on a change) and InputField (text).
// Button and Toggle take clicks through IPointerClickHandler, as in Unity (Engine.Click).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        internal bool Acts { get { return interactable && isActiveAndEnabledInternal; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Acts) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        bool m_IsOn;
        ToggleGroup m_Group;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) Scene.RemoveRef(m_Group.m_Toggles, this);
                m_Group = value;
                if (m_Group != null && Scene.IndexOfRef(m_Group.m_Toggles, this) < 0) m_Group.m_Toggles.Add(this);
            }
        }

        /// <summary>
        /// The stub's group has no allowSwitchOff and acts as Unity does when it is false, and
        /// unlike Unity it keeps one toggle on even while the group or toggle is inactive.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                // The last toggle on in a group cannot be switched off.
                if (!value && m_Group != null && !m_Group.AnyOtherOn(this)) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.TurnOthersOff(this);
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Acts) isOn = !isOn;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> m_Toggles = new List<Toggle>();

        internal bool AnyOtherOn(Toggle t)
        {
            foreach (Toggle o in m_Toggles)
            {
                if (o != t && o.isOn) return true;
            }
            return false;
        }

        internal void TurnOthersOff(Toggle t)
        {
            foreach (Toggle o in m_Toggles.ToArray())
            {
                if (o != t && o.isOn) o.isOn = false;
            }
        }

        /// <summary>The group's toggles that are on.</summary>
        public IEnumerable<Toggle> ActiveToggles()
        {
            List<Toggle> on = new List<Toggle>();
            foreach (Toggle t in m_Toggles)
            {
                if (t != null && t.isOn) on.Add(t);
            }
            return on;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        float m_Value;
        float m_MinValue;
        float m_MaxValue = 1f;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public float value { get { return m_Value; } set { Set(value); } }

        void Set(float v)
        {
            float c = Mathf.Clamp(v, m_MinValue, m_MaxValue);
            if (c == m_Value) return;
            m_Value = c;
            onValueChanged.Invoke(c);
        }
    }

    public class InputField : Selectable
    {
        string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
