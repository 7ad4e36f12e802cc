/*
 * Opens the scene's PausePanel from this object's button and plays an optional click sound. It
 * presses that same button when the application loses focus while the panel is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Level
{
    public class ClickToPause : MonoBehaviour
    {
        private Button _buttonPause;
        private ButtonClickSound _buttonClickSound;

        private bool _isShow;

        public Button ButtonPause => _buttonPause;

        private void Start()
        {
            _buttonClickSound = GetComponent<ButtonClickSound>();
            _buttonPause = GetComponent<Button>();
            _buttonPause.onClick.AddListener(ShowPause);
        }

        private void ShowPause()
        {
            PausePanel pausePanel = FindObjectOfType<PausePanel>();
            if (pausePanel == null)
                return;

            pausePanel.Show();

            if (_buttonClickSound != null)
                _buttonClickSound.ClickToPauseButton();
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            PausePanel pausePanel = FindObjectOfType<PausePanel>();

            if (pausePanel == null)
                return;
            if (pausePanel.IsShow)
                return;

            // Invoking the button's click reuses ShowPause, so losing focus behaves like a pause
            // click, sound included.
            if (!hasFocus)
                _buttonPause.onClick?.Invoke();
        }
    }
}
