// Stand-in for Unity UI: a slider between a minimum and a maximum value, left to right along its own rectangle; a change
// invokes onValueChanged, a drag sets the value from the pointer's place on it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable, IDragHandler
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

        public void OnDrag(PointerEventData eventData)
        {
            Rect rect = ((RectTransform)transform).rect;
            if (isActiveAndEnabled && interactable && rect.width > 0f)
            {
                value = Mathf.Lerp(m_MinValue, m_MaxValue, (transform.InverseTransformPoint(eventData.position).x - rect.x) / rect.width);
            }
        }
    }
}
