// Stand-in for the Unity engine: a polygon collider, turned and scaled with its transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class PolygonCollider2D : Collider2D
    {
        private Vector2[] m_Points = Array.Empty<Vector2>();
        private Vector2 m_Offset;

        internal override List<Vector2> WorldPolygon()
        {
            List<Vector2> local = new List<Vector2>();
            foreach (Vector2 point in m_Points)
            {
                local.Add(new Vector2(point.x + m_Offset.x, point.y + m_Offset.y));
            }
            return ToWorld(local);
        }
    }
}
