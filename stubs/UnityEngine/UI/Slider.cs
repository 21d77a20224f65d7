// Stand-in for Unity's UnityEngine.UI.Slider (engine not available here): a value kept between its limits, raising onValueChanged when it changes.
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

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue
        {
            get => m_MinValue;
            // Unlike Unity, changing a limit does not re-clamp value, so value may sit outside the
            // new range until it is set again.
            set => m_MinValue = value;
        }

        public float maxValue
        {
            get => m_MaxValue;
            set => m_MaxValue = value;
        }

        public float value
        {
            get => m_Value;
            set
            {
                float newValue = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_Value == newValue)
                {
                    return;
                }

                m_Value = newValue;
                m_OnValueChanged.Invoke(newValue);
            }
        }

        public SliderEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }
    }
}
