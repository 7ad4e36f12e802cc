/*
 * A walkthrough window that holds Walkthrough_lvl entries, a collapsible panel driven by an
 * Animator, and a title text. After each completed show it resets the shared
 * Walkthrough_lvl._isOpen_lvl flag and enables the scroll area. It then finds the entries once,
 * initializes each with this window, and invokes its own open/close button. Entries call back into
 * CalculateToggle, which updates the title and the entry's image.
 */
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Belmera.Common.Profiles;
using Profile;
using Belmera.Common.Localization;
using Belmera.Game.Level;

namespace Main
{
    public class Walkthrough : Window
    {
        [SerializeField]
        private TextMeshProUGUI textName;

        [SerializeField]
        private Button butOpenClosed;

        [SerializeField]
        private Sprite[] arraySpriteBut;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private GameObject gameObjectScrollRect;

        [SerializeField]
        private Transform transformClosed_Open_Panel;

        /// <summary>
        /// Show sets this to true, and every press of the open/close button flips it.
        /// </summary>
        bool _isOpen;
        
        Walkthrough_lvl[] _arrayWalkthrough_lvl;

        protected override void Start()
        {
            base.Start();

            // When the panel was open, the press fires "Open" with sprites 1 (normal), 0
            // (highlighted) and 2 (pressed); otherwise it fires "Close" with 4, 3 and 5, so
            // arraySpriteBut needs at least six sprites.
            butOpenClosed.onClick.AddListener
            (
                () =>
                {
                    SpriteState spriteState;
                    if (_isOpen)
                    {
                        _isOpen = false;
                        animator.SetTrigger("Open");
                        butOpenClosed.image.sprite = arraySpriteBut[1];

                        spriteState = butOpenClosed.spriteState;

                        spriteState.highlightedSprite = arraySpriteBut[0];
                        spriteState.pressedSprite = arraySpriteBut[2];

                        butOpenClosed.spriteState = spriteState;
                    }
                    else
                    {
                        _isOpen = true;
                        animator.SetTrigger("Close");
                        butOpenClosed.image.sprite = arraySpriteBut[4];

                        spriteState = butOpenClosed.spriteState;

                        spriteState.highlightedSprite = arraySpriteBut[3];
                        spriteState.pressedSprite = arraySpriteBut[5];

                        butOpenClosed.spriteState = spriteState;
                    }

                }
            );

            // Runs after every completed show. The entry list is cached after the first search,
            // and the flag reset lets the entries choose their default selection again.
            OnShowComplete += () =>
            {
                 Walkthrough_lvl._isOpen_lvl = false;
                gameObjectScrollRect.SetActive(true);
                if (_arrayWalkthrough_lvl == null)
                {
                    _arrayWalkthrough_lvl = GetComponentsInChildren<Walkthrough_lvl>();
                }
                for (int i = 0; i < _arrayWalkthrough_lvl.Length; i++)
                {
                    _arrayWalkthrough_lvl[i].InitializeWalkthrough(this);
                }
                // Invoking the button reuses the handler above to set the panel state and its
                // sprites.
                butOpenClosed.onClick?.Invoke();
            };
        }

        public override void Show()
        {
            base.Show();
            _isOpen = true;
        }

        public override void Close()
        {
            base.Close();
            // Closing also fires the Animator's "Disable" trigger and hides the scroll area, which
            // OnShowComplete turns back on.
            animator.SetTrigger("Disable");
            gameObjectScrollRect.SetActive(false);
        }

        /// <summary>
        /// A checked entry puts its name in the title and shows its image; an unchecked entry only
        /// hides its image.
        /// </summary>
        public void CalculateToggle(Walkthrough_lvl walkthroughLvl)
        {
            if (walkthroughLvl.Toggle.isOn)
            {
                textName.text = walkthroughLvl.GetName();
                walkthroughLvl.CalculateWalkhrough(true);
                return;
            }
            walkthroughLvl.CalculateWalkhrough(false);
        }
    }
}
