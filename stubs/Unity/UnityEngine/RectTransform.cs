// Stand-in for the Unity engine: the Transform of a UI object, with a size kept as set (no layout).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal float m_Width = 100f;
        internal float m_Height = 100f;

        internal RectTransform()
        {
        }

        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Rect rect => new Rect(-m_Width * 0.5f, -m_Height * 0.5f, m_Width, m_Height);

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
            {
                m_Width = size;
            }
            else
            {
                m_Height = size;
            }
        }
    }
}
