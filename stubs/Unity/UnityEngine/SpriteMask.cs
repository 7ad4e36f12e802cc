// Stand-in for the Unity engine: a mask shaped by a sprite; nothing is masked.
namespace UnityEngine
{
    public sealed class SpriteMask : Renderer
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
