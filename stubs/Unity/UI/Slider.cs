// Stand-in for Unity UI: a slider between a minimum and a maximum value; a change invokes onValueChanged.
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

        [SerializeField]
        private float m_MinValue;
        [SerializeField]
        private float m_MaxValue = 1f;
        [SerializeField]
        private float m_Value;
        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public float value
        {
            get => m_Value;
            set
            {
                float newValue = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (newValue == m_Value)
                {
                    return;
                }
                m_Value = newValue;
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public SliderEvent onValueChanged => m_OnValueChanged;
    }
}
