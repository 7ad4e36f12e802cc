// Stand-in for the Unity engine: a handle to a loaded scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public string name => m_Data?.m_Name;

        public bool isLoaded => m_Data != null && m_Data.m_IsLoaded;

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return ReferenceEquals(lhs.m_Data, rhs.m_Data);
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return !ReferenceEquals(lhs.m_Data, rhs.m_Data);
        }

        public override bool Equals(object other)
        {
            return other is Scene scene && this == scene;
        }

        public override int GetHashCode()
        {
            return m_Data?.m_Handle ?? 0;
        }
    }
}
