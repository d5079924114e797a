// Stand-in for Unity's engine UI: UnityEngine.UI.Slider, a value kept between minValue and maxValue (whole if asked) that raises onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        private readonly SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform handleRect
        {
            get { return m_HandleRect; }
            set { m_HandleRect = value; }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                m_WholeNumbers = value;
                Set(m_Value);
            }
        }

        public virtual float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        private void Set(float input)
        {
            // Never moves handleRect, while Unity's Set also updates the handle and fill.
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers)
                newValue = Mathf.Round(newValue);
            if (m_Value == newValue)
                return;
            m_Value = newValue;
            m_OnValueChanged.Invoke(newValue);
        }
    }
}
