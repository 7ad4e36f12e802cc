// Stand-in for the Unity engine: a circle collider, its radius scaled by the larger of the transform's x and y scales.
using System;

namespace UnityEngine
{
    public sealed class CircleCollider2D : Collider2D
    {
        private float m_Radius = 0.5f;
        private Vector2 m_Offset;

        public float radius
        {
            get => m_Radius;
            set => m_Radius = value;
        }

        internal override bool GetCircle(out Vector2 centre, out float radius)
        {
            Vector3 world = transform.TransformPoint(new Vector3(m_Offset.x, m_Offset.y, 0f));
            Vector3 scale = transform.lossyScale;
            centre = new Vector2(world.x, world.y);
            radius = m_Radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            return true;
        }
    }
}
