// Stand-in for Unity's engine UI: UnityEngine.UI.Text, a Graphic showing a string; with no font at hand, a wide (non-ASCII) character counts as one font size across and an ASCII one as half.
using System;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? string.Empty;
                if (m_Text == newText)
                    return;
                m_Text = newText;
                SetVerticesDirty();
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public virtual float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (string line in m_Text.Split('\n'))
                    widest = Math.Max(widest, LineWidth(line));
                return widest;
            }
        }

        /// <summary>
        /// Lines wrap at the width of the rect.
        /// </summary>
        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform == null ? 0f : rectTransform.rect.width;
                int lines = 0;
                foreach (string line in m_Text.Split('\n'))
                    lines += width > 0f ? Math.Max(1, (int)Math.Ceiling(LineWidth(line) / width)) : 1;
                return lines * m_FontSize;
            }
        }

        private float LineWidth(string line)
        {
            float width = 0f;
            foreach (char character in line)
                width += character < 128 ? m_FontSize * 0.5f : m_FontSize;
            return width;
        }
    }
}
