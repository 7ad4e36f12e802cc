// Stand-in for the Unity engine: the root of a UI; nothing is drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        private Camera m_WorldCamera;

        public Camera worldCamera
        {
            get => m_WorldCamera;
            set => m_WorldCamera = value;
        }
    }
}
