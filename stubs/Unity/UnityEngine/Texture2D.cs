// Stand-in for the Unity engine: a 2D texture that keeps its size and pixels.
using System;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        [SerializeField]
        private Color[] m_Pixels;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The format and mipChain arguments are ignored in this stub.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Reinitialize(width, height);
        }

        internal bool Reinitialize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
            return true;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < m_Pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            Array.Copy(colors, m_Pixels, m_Pixels.Length);
        }

        /// <summary>
        /// Does nothing in this stub, while Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }
}
