// Stand-in for Unity UI: the base of UI graphics, which keeps colour and material; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private Material m_Material;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public virtual Material material
        {
            // Unity returns defaultMaterial when none is set, but this stub returns null.
            get => m_Material;
            set => m_Material = value;
        }

        public RectTransform rectTransform
        {
            get
            {
                if (transform is RectTransform rect)
                {
                    return rect;
                }
                gameObject.AddComponent<RectTransform>();
                return transform as RectTransform ?? gameObject.GetComponent<RectTransform>();
            }
        }
    }
}
