// Stand-in for the Unity engine: an axis-aligned box.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The constructor, min and max are internal here but public in Unity.
    /// </summary>
    [Serializable]
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        internal Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center => m_Center;

        public Vector3 size => m_Extents * 2f;

        internal Vector3 min => m_Center - m_Extents;

        internal Vector3 max => m_Center + m_Extents;
    }
}
