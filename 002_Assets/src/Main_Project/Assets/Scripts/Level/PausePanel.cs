/*
 * Pause window that finds the pause and market buttons at Start. Show pauses the level and
 * disables both buttons; Close resumes the level and re-enables them through TruButtons.
 */
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace  Level
{
    public class PausePanel : Window
    {
        private Button _buttonPause;
        private Button _buttonMarket;
        
        private bool _isShow;
        public bool IsShow => _isShow;

        protected override void Start()
        {
            base.Start();

            // Looked up once at Start; a missing button is simply skipped in Show and TruButtons.
            var buttonPause = FindObjectOfType<ClickToPause>();
            var buttonMarket = FindObjectOfType<MarketButton>();
            if (buttonPause != null)
            {
                _buttonPause = buttonPause.GetComponent<Button>();
            }

            if (buttonMarket != null)
            {
                _buttonMarket = buttonMarket.GetComponent<Button>();
            }
        }

        /// <summary>
        /// Public, so it can unpause the level and re-enable the buttons without closing the panel.
        /// </summary>
        public void TruButtons()
        {
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = false;
            if (_buttonPause != null)
            {
                _buttonPause.interactable = true;
            }

            if (_buttonMarket != null)
            {
                _buttonMarket.interactable = true;
            }
        }

        public override void Show()
        {
            base.Show();
            _isShow = true;
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = true;
            if (_buttonPause != null)
            {
                _buttonPause.interactable = false;
            }
            
            if (_buttonMarket != null)
            {
                _buttonMarket.interactable = false;
            }
        }

        public override void Close()
        {
            base.Close();
            // Cleared before TruButtons, so IsShow is already false when the level resumes.
            _isShow = false;
            TruButtons();
        }
    }
}
