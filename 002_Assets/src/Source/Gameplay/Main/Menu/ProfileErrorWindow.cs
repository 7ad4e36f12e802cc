/*
 * A window that polls every frame for the corrupted-profile flag, fills its message with the
 * corrupted profile's name, shows itself and, when closed, opens the new-player window.
 */
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

namespace Main
{
    public class ProfileErrorWindow : Window
    {
        [SerializeField]
        private TextMeshProUGUI _text;

        [SerializeField]
        [LocalizationKey]
        private string _textKey;

        /// <summary>
        /// The message is built before the flag is cleared, and clearing the flag stops the next
        /// frame from rebuilding and showing the window again.
        /// </summary>
        private void Update()
        {
            if (!ProfileManager.CurrentProfileCorrupted)
            {
                return;
            }

            string message = LocalizationManager.Instance.GetString(_textKey);
            message = message.Replace("%PLAYER_NAME%", ProfileManager.CorruptedProfileName);
            _text.text = message;
            // Sets the active profile to the empty name before the flag is reset.
            ProfileManager.Instance.SetActiveProfile<PiratesPlayerProfile>(string.Empty);
            ProfileManager.CurrentProfileCorrupted = false;
            CurrentWindow = null;
            Show();
        }

        public override void Close()
        {
            base.Close();
            // Every close searches the scene for a NewPlayerWindow and shows it.
            FindObjectOfType<NewPlayerWindow>().Show();
        }
    }
}
