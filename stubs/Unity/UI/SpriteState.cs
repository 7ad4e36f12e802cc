// Stand-in for Unity UI: the sprites a selectable shows in its states.
using System;

namespace UnityEngine.UI
{
    [Serializable]
    public struct SpriteState
    {
        [SerializeField]
        private Sprite m_HighlightedSprite;
        [SerializeField]
        private Sprite m_PressedSprite;

        public Sprite highlightedSprite
        {
            get => m_HighlightedSprite;
            set => m_HighlightedSprite = value;
        }

        public Sprite pressedSprite
        {
            get => m_PressedSprite;
            set => m_PressedSprite = value;
        }
    }
}
