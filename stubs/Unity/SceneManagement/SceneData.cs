// Stand-in for the Unity engine: what the engine keeps about a scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        private static int s_NextHandle;

        internal readonly int m_Handle;
        internal readonly string m_Name;
        internal readonly int m_BuildIndex;
        internal readonly List<GameObject> m_Roots = new List<GameObject>();
        internal bool m_IsLoaded;
        internal bool m_Unloading;

        internal SceneData(string name, int buildIndex)
        {
            m_Handle = ++s_NextHandle;
            m_Name = name;
            m_BuildIndex = buildIndex;
        }
    }
}
