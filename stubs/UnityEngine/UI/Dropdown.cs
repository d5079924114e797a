// Stand-in for Unity's engine UI: UnityEngine.UI.Dropdown, a list of options of which value is the one chosen; choosing another shows it in captionText and raises onValueChanged.
// A click on it shows its list as Unity's does: a copy of its template, "Dropdown List", drawn over the rest, with an item "Item N: TEXT"
// for each option (the template's toggle, one under another); a click on an item chooses that option and hides the list.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler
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

        [SerializeField] private RectTransform m_Template;
        [SerializeField] private Text m_CaptionText;
        [SerializeField] private Text m_ItemText;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        private readonly DropdownEvent m_OnValueChanged = new DropdownEvent();
        private GameObject m_Dropdown;

        public RectTransform template
        {
            get { return m_Template; }
            set { m_Template = value; }
        }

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

        public void OnPointerClick(PointerEventData eventData)
        {
            Show();
        }

        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Template == null || m_Dropdown != null)
                return;
            // Only the list is made: Unity's dropdown also puts a full-screen "Blocker" behind the
            // list so that a click elsewhere hides it, and without one the list stays open until
            // an item is chosen or Hide is called.
            m_Dropdown = Instantiate(m_Template.gameObject, m_Template.parent);
            m_Dropdown.name = "Dropdown List";
            m_Dropdown.SetActive(true);
            Canvas popupCanvas = m_Dropdown.AddComponent<Canvas>();
            popupCanvas.overrideSorting = true;
            popupCanvas.sortingOrder = 30000;
            Toggle itemTemplate = m_Dropdown.GetComponentInChildren<Toggle>(true);
            RectTransform itemRect = (RectTransform)itemTemplate.transform;
            for (int i = 0; i < m_Options.Count; i++)
            {
                Toggle item = Instantiate(itemTemplate, itemRect.parent);
                item.name = "Item " + i + ": " + m_Options[i].text;
                item.gameObject.SetActive(true);
                foreach (Text text in item.GetComponentsInChildren<Text>(true))
                    if (m_ItemText != null && text.name == m_ItemText.name)
                        text.text = m_Options[i].text;
                ((RectTransform)item.transform).anchoredPosition = itemRect.anchoredPosition - new Vector2(0, i * itemRect.rect.height);
                item.isOn = i == m_Value;
                int index = i;
                item.onValueChanged.AddListener(on => OnSelectItem(item, index));
            }
            itemTemplate.gameObject.SetActive(false);
        }

        public void Hide()
        {
            // The list goes at once, where Unity's fades it out and destroys it a moment later.
            if (m_Dropdown != null)
                Destroy(m_Dropdown);
            m_Dropdown = null;
        }

        private void OnSelectItem(Toggle toggle, int index)
        {
            if (!toggle.isOn)
                toggle.isOn = true;
            value = index;
            Hide();
        }

        private void RefreshShownValue()
        {
            if (m_CaptionText != null)
                m_CaptionText.text = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)].text : string.Empty;
        }
    }
}
