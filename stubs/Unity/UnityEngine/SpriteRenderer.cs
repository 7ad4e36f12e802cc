// Stand-in for the Unity engine: a renderer of one sprite; its bounds come from the sprite's size.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        internal override Bounds localBounds => m_Sprite != null ? m_Sprite.localBounds : base.localBounds;
    }
}
