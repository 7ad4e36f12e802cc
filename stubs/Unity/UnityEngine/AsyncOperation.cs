// Stand-in for the Unity engine: a scene load or unload that completes over the next frames.
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Progress and isDone change only when m_Progress is set or Complete is called.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal readonly bool m_IsUnload;
        internal readonly int m_BuildIndex;
        internal readonly LoadSceneMode m_Mode;
        internal readonly SceneData m_Scene;
        internal readonly int m_StartFrame;
        internal float m_Progress;
        private bool m_IsDone;
        private bool m_AllowSceneActivation = true;

        internal AsyncOperation(int buildIndex, LoadSceneMode mode)
        {
            m_BuildIndex = buildIndex;
            m_Mode = mode;
            m_StartFrame = Time.frameCount;
        }

        internal AsyncOperation(SceneData scene)
        {
            m_IsUnload = true;
            m_Scene = scene;
            m_StartFrame = Time.frameCount;
        }

        public float progress => m_Progress;

        public bool isDone => m_IsDone;

        public bool allowSceneActivation
        {
            get => m_AllowSceneActivation;
            set => m_AllowSceneActivation = value;
        }

        internal void Complete()
        {
            m_Progress = 1f;
            m_IsDone = true;
        }
    }
}
