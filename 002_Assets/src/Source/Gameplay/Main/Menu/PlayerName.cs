/*
 * A scene singleton that writes a greeting containing the active profile's player name into its
 * TextMeshPro text.
 */
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

namespace Main
{
    public class PlayerName : SceneSingleton<PlayerName>
    {
        [SerializeField]
        [LocalizationKey]
        private string _helloTextKey;

        private string _helloText;
        private TextMeshProUGUI _text;
        /// <summary>
        /// Runs through the singleton setup and caches the text component and the localized
        /// template before the first update, because UpdatePlayerName needs both.
        /// </summary>
        protected override void Init()
        {
            _text = GetComponent<TextMeshProUGUI>();
            _helloText = LocalizationManager.Instance.GetString(_helloTextKey);
            UpdatePlayerName();
        }

        public void UpdatePlayerName()
        {
            string playerName = ProfileManager.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>().PlayerName;
            // A null or empty name uses the UI_hello_empty string; otherwise %PLAYER_NAME% in the
            // template is replaced, so "Hello, %PLAYER_NAME%!" with Player1 gives "Hello,
            // Player1!".
            _text.text = string.IsNullOrEmpty(playerName) ? LocalizationManager.Instance.GetString("UI_hello_empty") : _helloText.Replace("%PLAYER_NAME%", playerName);
        }
    }
}
