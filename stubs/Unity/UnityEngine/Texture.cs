// Stand-in for the Unity engine: the base of textures, which keeps only a size.
namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField]
        private protected int m_Width;
        [SerializeField]
        private protected int m_Height;

        private protected Texture()
        {
        }

        public virtual int width => m_Width;

        public virtual int height => m_Height;
    }
}
