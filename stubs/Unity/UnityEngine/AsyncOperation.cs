// Stand-in for the Unity engine: a scene load or unload that completes over the next frames.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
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
        private int m_Priority;
        private Action<AsyncOperation> m_Completed;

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

        public int priority
        {
            get => m_Priority;
            set => m_Priority = value;
        }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone)
                {
                    Invoke(value);
                }
                else
                {
                    m_Completed += value;
                }
            }
            remove => m_Completed -= value;
        }

        internal void Complete()
        {
            m_Progress = 1f;
            m_IsDone = true;
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            Invoke(handlers);
        }

        private void Invoke(Action<AsyncOperation> handlers)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Delegate handler in handlers.GetInvocationList())
            {
                try
                {
                    ((Action<AsyncOperation>)handler)(this);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
