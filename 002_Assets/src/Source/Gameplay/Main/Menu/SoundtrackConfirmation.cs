/*
 * A confirmation dialog for saving a soundtrack. Show(path, index) opens the window, remembers the
 * target folder and track, and fills the localized message with the folder in place of %PATH%. Ok
 * passes both values to Soundtracks.SaveTrack and closes.
 */
using Belmera.Common.Localization;
using TMPro;
using UnityEngine;
using Belmera.Utils.Singleton;

namespace Main
{
    public class SoundtrackConfirmation : Window
    {
        [SerializeField]
        private Soundtracks _soundtracks;

        [SerializeField]
        private TextMeshProUGUI _text;

        [SerializeField]
        [LocalizationKey]
        private string _localeKey;

        private string _documentPath;

        private int _trackIndex;

        public void Show(string path, int trackIndex)
        {
            // The folder and index are stored by this overload, so Ok depends on this Show having
            // been called first.
            Show();
            _documentPath = path;
            _trackIndex = trackIndex;
            string message = LocalizationManager.Instance.GetString(_localeKey);
            message = message.Replace("%PATH%", path);
            _text.text = message;
        }

        public void Ok()
        {
            _soundtracks.SaveTrack(_trackIndex, _documentPath);
            Close();
        }
    }
}
