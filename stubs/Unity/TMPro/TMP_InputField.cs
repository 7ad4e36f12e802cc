// Stand-in for TextMesh Pro: a text input field; once clicked or activated it takes the text typed on the keyboard.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, IPointerClickHandler
    {
        [SerializeField]
        private string m_Text = string.Empty;

        public string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }

        public bool isFocused { get; private set; }

        public void ActivateInputField()
        {
            isFocused = true;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            ActivateInputField();
        }

        private void Update()
        {
            if (!isFocused || !interactable)
            {
                return;
            }
            foreach (char c in Input.inputString)
            {
                m_Text = c == '\b' ? m_Text.Substring(0, System.Math.Max(0, m_Text.Length - 1)) : m_Text + c;
            }
        }
    }
}
