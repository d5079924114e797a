// Stand-in for Unity's engine UI: UnityEngine.UI.InputField, an editable text; a click focuses it with its text selected, typed characters replace the selection one by one (onValueChanged), leaving it ends the edit (onEndEdit).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] private Text m_TextComponent;
        [SerializeField] private Graphic m_Placeholder;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private string m_Text = string.Empty;
        private readonly SubmitEvent m_OnEndEdit = new SubmitEvent();
        private readonly OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [NonSerialized] private bool m_AllowInput;
        [NonSerialized] private bool m_TextSelected;

        public string text
        {
            get { return m_Text; }
            set { SetText(value); }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set { m_ContentType = value; }
        }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; }
        }

        public bool isFocused
        {
            get { return m_AllowInput; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        /// <summary>
        /// A text set by code goes through the same validation as typed characters.
        /// </summary>
        private void SetText(string value)
        {
            string newText = value ?? string.Empty;
            if (m_Text == newText)
                return;
            m_Text = string.Empty;
            // Newlines and tabs pass through like any other character here, while Unity's
            // single-line field, its default, drops them from a text set this way.
            foreach (char character in newText)
            {
                char validated = Validate(m_Text, m_Text.Length, character);
                if (validated != 0)
                    m_Text += validated;
            }
            m_TextSelected = false;
            SendOnValueChangedAndUpdateLabel();
        }

        /// <summary>
        /// What the host types: each character replaces the selection or goes at the end, as a key press would put it.
        /// </summary>
        internal void TypeText(string typed)
        {
            if (!m_AllowInput)
                return;
            if (typed.Length == 0 && m_TextSelected && m_Text.Length > 0)
            {
                m_Text = string.Empty;
                m_TextSelected = false;
                SendOnValueChangedAndUpdateLabel();
            }
            foreach (char character in typed)
                Append(character);
        }

        private void Append(char input)
        {
            string kept = m_TextSelected ? string.Empty : m_Text;
            char validated = Validate(kept, kept.Length, input);
            if (validated == 0)
                return;
            m_Text = kept + validated;
            m_TextSelected = false;
            SendOnValueChangedAndUpdateLabel();
        }

        /// <summary>
        /// Number fields (and Pin) take digits, a minus sign in front and (decimal) one point; other content types take any character.
        /// </summary>
        private char Validate(string current, int position, char character)
        {
            // Alphanumeric, Name and EmailAddress take every character here, where Unity's field
            // filters them: letters and digits only for Alphanumeric, capitals at word starts for
            // Name and only the characters of a mail address for EmailAddress.
            if (m_ContentType != ContentType.IntegerNumber && m_ContentType != ContentType.DecimalNumber && m_ContentType != ContentType.Pin)
                return character;
            bool beforeMinus = position == 0 && current.Length > 0 && current[0] == '-';
            if (character >= '0' && character <= '9' && !beforeMinus)
                return character;
            if (character == '-' && position == 0 && !beforeMinus)
                return character;
            if (character == '.' && m_ContentType == ContentType.DecimalNumber && !current.Contains("."))
                return character;
            return (char)0;
        }

        private void SendOnValueChangedAndUpdateLabel()
        {
            m_OnValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        private void UpdateLabel()
        {
            if (m_Placeholder != null)
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            if (m_TextComponent != null)
                m_TextComponent.text = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
        }

        /// <summary>
        /// Focuses the field with all of its text selected; it needs its text component, as Unity's does.
        /// </summary>
        public void ActivateInputField()
        {
            if (m_TextComponent == null || !IsActive() || !IsInteractable() || m_AllowInput)
                return;
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject)
                EventSystem.current.SetSelectedGameObject(gameObject);
            // Focus comes at once, while Unity's ActivateInputField only marks the field and
            // focuses it on the next update.
            m_AllowInput = true;
            m_TextSelected = true;
            UpdateLabel();
        }

        internal void DeactivateInputField()
        {
            if (!m_AllowInput)
                return;
            m_AllowInput = false;
            m_TextSelected = false;
            UpdateLabel();
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            ActivateInputField();
        }
    }
}
