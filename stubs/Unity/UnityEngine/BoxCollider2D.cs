// Stand-in for the Unity engine: a box collider, turned and scaled with its transform.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// size is read-only and offset has no property, whereas Unity lets both be set.
    /// </summary>
    public sealed class BoxCollider2D : Collider2D
    {
        private Vector2 m_Size = new Vector2(1f, 1f);
        private Vector2 m_Offset;

        public Vector2 size => m_Size;

        internal override List<Vector2> WorldPolygon()
        {
            float halfWidth = m_Size.x * 0.5f;
            float halfHeight = m_Size.y * 0.5f;
            return ToWorld(new[]
            {
                new Vector2(m_Offset.x - halfWidth, m_Offset.y - halfHeight),
                new Vector2(m_Offset.x + halfWidth, m_Offset.y - halfHeight),
                new Vector2(m_Offset.x + halfWidth, m_Offset.y + halfHeight),
                new Vector2(m_Offset.x - halfWidth, m_Offset.y + halfHeight)
            });
        }
    }
}
