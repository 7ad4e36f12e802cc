// Stand-in for the Unity engine: reads a local file:// URL at once; a texture takes its size from the PNG header.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private readonly byte[] m_Bytes;
        private Texture2D m_Texture;

        /// <summary>
        /// Reads the file synchronously, and any read failure leaves no bytes; Unity's WWW starts
        /// an asynchronous request and also fetches remote URLs.
        /// </summary>
        public WWW(string url)
        {
            string path = url;
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = Uri.UnescapeDataString(path.Substring("file://".Length));
            }
            try
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                m_Bytes = null;
            }
        }

        internal override bool keepWaiting => false;

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(8, 8);
                    LoadImageIntoTexture(m_Texture);
                }
                return m_Texture;
            }
        }

        /// <summary>
        /// Only resizes the texture and leaves its pixels at their default value, while Unity
        /// decodes the image into them; unreadable or non-PNG data gives 8 by 8.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (TryReadPngSize(out int width, out int height))
            {
                texture.Reinitialize(width, height);
            }
            else
            {
                texture.Reinitialize(8, 8);
            }
        }

        private bool TryReadPngSize(out int width, out int height)
        {
            width = 0;
            height = 0;
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (m_Bytes == null || m_Bytes.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < signature.Length; i++)
            {
                if (m_Bytes[i] != signature[i])
                {
                    return false;
                }
            }
            if (m_Bytes[12] != 'I' || m_Bytes[13] != 'H' || m_Bytes[14] != 'D' || m_Bytes[15] != 'R')
            {
                return false;
            }
            width = ReadBigEndian(16);
            height = ReadBigEndian(20);
            return width > 0 && height > 0;
        }

        private int ReadBigEndian(int offset)
        {
            return (m_Bytes[offset] << 24) | (m_Bytes[offset + 1] << 16) | (m_Bytes[offset + 2] << 8) | m_Bytes[offset + 3];
        }
    }
}
