// Stand-in for Unity's engine UI: UnityEngine.UI.ToggleGroup, which keeps at most one of its toggles on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
                m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            // Unity throws ArgumentException when the toggle is not in the group; this stub checks
            // nothing.
            foreach (Toggle other in m_Toggles.ToArray())
                if (other != toggle)
                    other.isOn = false;
        }

        public bool AnyTogglesOn()
        {
            return m_Toggles.Any(toggle => toggle.isOn);
        }

        public void SetAllTogglesOff()
        {
            bool oldAllowSwitchOff = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (Toggle toggle in m_Toggles.ToArray())
                toggle.isOn = false;
            m_AllowSwitchOff = oldAllowSwitchOff;
        }
    }
}
