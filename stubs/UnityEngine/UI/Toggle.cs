// Stand-in for Unity's engine UI: UnityEngine.UI.Toggle, an on/off control; a click flips isOn, which raises onValueChanged and, in a ToggleGroup, turns the others off.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        private readonly ToggleEvent m_OnValueChanged = new ToggleEvent();
        // The group this toggle is registered with while it is active.
        [NonSerialized] private ToggleGroup m_RegisteredGroup;

        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value); }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                SetToggleGroup(value);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null);
            base.OnDisable();
        }

        private void SetToggleGroup(ToggleGroup newGroup)
        {
            if (m_RegisteredGroup != null)
                m_RegisteredGroup.UnregisterToggle(this);
            m_RegisteredGroup = null;
            if (newGroup == null || !IsActive())
                return;
            m_RegisteredGroup = newGroup;
            newGroup.RegisterToggle(this);
            if (m_IsOn)
                newGroup.NotifyToggleOn(this);
        }

        private void Set(bool value)
        {
            if (m_IsOn == value)
                return;
            m_IsOn = value;
            // In a group that may not be left empty, the last toggle on stays on.
            if (m_RegisteredGroup != null && (m_IsOn || (!m_RegisteredGroup.AnyTogglesOn() && !m_RegisteredGroup.allowSwitchOff)))
            {
                m_IsOn = true;
                m_RegisteredGroup.NotifyToggleOn(this);
            }
            m_OnValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
                return;
            isOn = !isOn;
        }
    }
}
