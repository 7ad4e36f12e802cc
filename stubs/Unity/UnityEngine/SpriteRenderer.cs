// Stand-in for the Unity engine: a renderer of one sprite; its bounds come from the sprite's size.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private bool m_FlipX;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public bool flipX
        {
            get => m_FlipX;
            set => m_FlipX = value;
        }

        internal override Bounds localBounds
        {
            get
            {
                if (m_Sprite == null)
                {
                    return base.localBounds;
                }
                Bounds spriteBounds = m_Sprite.localBounds;
                if (!m_FlipX)
                {
                    return spriteBounds;
                }
                Vector3 center = spriteBounds.center;
                return new Bounds(new Vector3(-center.x, center.y, center.z), spriteBounds.size);
            }
        }
    }
}
