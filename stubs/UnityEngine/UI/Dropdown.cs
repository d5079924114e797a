// Stand-in for Unity's engine UI: UnityEngine.UI.Dropdown, a list of options of which value is the one chosen; choosing another shows it in captionText and raises onValueChanged.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private Text m_CaptionText;
        [SerializeField] private Text m_ItemText;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        private readonly DropdownEvent m_OnValueChanged = new DropdownEvent();

        public Text captionText
        {
            get { return m_CaptionText; }
            set { m_CaptionText = value; }
        }

        public Text itemText
        {
            get { return m_ItemText; }
            set { m_ItemText = value; }
        }

        public List<OptionData> options
        {
            get { return m_Options; }
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public int value
        {
            get { return m_Value; }
            set
            {
                int newValue = Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (m_Value == newValue)
                    return;
                m_Value = newValue;
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            m_Options.AddRange(options);
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        private void RefreshShownValue()
        {
            if (m_CaptionText != null)
                m_CaptionText.text = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)].text : string.Empty;
        }
    }
}
