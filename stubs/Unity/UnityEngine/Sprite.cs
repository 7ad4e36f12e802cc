// Stand-in for the Unity engine: a rectangle of a texture with a pivot and a pixels-per-unit scale.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        [SerializeField]
        private Texture2D m_Texture;
        [SerializeField]
        private Rect m_Rect;
        [SerializeField]
        private Vector2 m_Pivot;
        [SerializeField]
        private float m_PixelsPerUnit = 100f;

        private Sprite()
        {
        }

        public Texture2D texture => m_Texture;

        /// <summary>
        /// Internal here, while Unity's Sprite.rect and Sprite.pixelsPerUnit are public.
        /// </summary>
        internal Rect rect => m_Rect;

        internal float pixelsPerUnit => m_PixelsPerUnit;

        internal Bounds localBounds
        {
            get
            {
                Vector2 size = new Vector2(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit);
                Vector2 center = new Vector2((0.5f - m_Pivot.x) * size.x, (0.5f - m_Pivot.y) * size.y);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite
            {
                m_Texture = texture,
                m_Rect = rect,
                m_Pivot = pivot,
                m_PixelsPerUnit = pixelsPerUnit
            };
        }
    }
}
