// Stand-in for the Unity engine: what a 2D ray or point query hit.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        private readonly Collider2D m_Collider;
        private readonly Vector2 m_Point;

        internal RaycastHit2D(Collider2D collider, Vector2 point)
        {
            m_Collider = collider;
            m_Point = point;
        }

        public Collider2D collider => m_Collider;

        public Transform transform => m_Collider != null ? m_Collider.transform : null;

        public Vector2 point => m_Point;

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.m_Collider != null;
        }
    }
}
