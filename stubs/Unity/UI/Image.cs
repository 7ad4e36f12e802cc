// Stand-in for Unity UI: an image that keeps its sprite and fill amount.
namespace UnityEngine.UI
{
    /// <summary>
    /// Draws nothing, and SetNativeSize uses a fixed reference of 100 pixels per unit instead of
    /// the canvas's own value.
    /// </summary>
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private bool m_PreserveAspect;
        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public bool preserveAspect
        {
            get => m_PreserveAspect;
            set => m_PreserveAspect = value;
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }

        public void SetNativeSize()
        {
            if (m_Sprite == null)
            {
                return;
            }
            float scale = 100f / m_Sprite.pixelsPerUnit;
            RectTransform rect = rectTransform;
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_Sprite.rect.width * scale);
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_Sprite.rect.height * scale);
        }
    }
}
