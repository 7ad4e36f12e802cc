// Stand-in for the Unity engine: what a 2D ray or point query hit.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        private readonly Collider2D m_Collider;

        internal RaycastHit2D(Collider2D collider)
        {
            m_Collider = collider;
        }

        public Collider2D collider => m_Collider;
    }
}
