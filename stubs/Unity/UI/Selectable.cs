// Stand-in for Unity UI: the base of interactive UI controls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Only keeps settings here; Select does nothing, whereas Unity makes this control the event
    /// system's current selection.
    /// </summary>
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private Graphic m_TargetGraphic;
        [SerializeField]
        private Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
        [SerializeField]
        private SpriteState m_SpriteState;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        public Image image => m_TargetGraphic as Image;

        public Navigation navigation
        {
            get => m_Navigation;
            set => m_Navigation = value;
        }

        public SpriteState spriteState
        {
            get => m_SpriteState;
            set => m_SpriteState = value;
        }

        public virtual void Select()
        {
        }
    }
}
