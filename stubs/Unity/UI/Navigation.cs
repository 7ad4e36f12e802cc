// Stand-in for Unity UI: how keyboard navigation moves between selectables.
using System;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [SerializeField]
        private Mode m_Mode;

        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode
        {
            get => m_Mode;
            set => m_Mode = value;
        }
    }
}
