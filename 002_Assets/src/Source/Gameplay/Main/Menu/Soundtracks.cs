/*
 * A soundtrack window that previews tracks in place of the menu music and copies track files to
 * the user's documents. _currentPlaying holds the previewed track index, or -1 for the main track.
 * PlayPause and Close change it and play the matching clip, then UpdateIcons redraws every
 * play/pause button from it. Saving takes two steps: SaveTrack(index) works out the target folder
 * and opens the confirmation window, and its Ok calls SaveTrack(index, path) to copy the file.
 */
using System;
using System.IO;
using Belmera.Common.Audio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;

namespace Main
{
    public class Soundtracks : Window
    {
        [SerializeField]
        private AudioClip _mainTrack;

        [SerializeField]
        private AudioClip[] _tracks;

        [SerializeField]
        private Button[] _playPauseButtons;

        [SerializeField]
        private string[] _trackNames;

        [Serializable]
        private struct ButtonState
        {
            public Sprite NormalSprite;
            public SpriteState SpriteState;
        }

        [SerializeField]
        private ButtonState _playsSpriteState;

        [SerializeField]
        private ButtonState _pauseSpriteState;

        [SerializeField]
        private SoundtrackConfirmation _confirmationWindow;

        private int _currentPlaying = -1;

        public override void Close()
        {
            base.Close();

            // Closing resets the preview, so the main music resumes and every button shows the
            // play icon.
            _currentPlaying = -1;
            AudioManager.Instance.PlayMusic(_mainTrack);
            UpdateIcons();
        }

        public void PlayPause(int trackIndex)
        {
            // Pressing the button of the track already playing returns to the main track; any
            // other index switches the preview, so only one preview plays at a time.
            if (_currentPlaying == trackIndex)
            {
                _currentPlaying = -1;
                AudioManager.Instance.PlayMusic(_mainTrack);
            }
            else
            {
                _currentPlaying = trackIndex;
                AudioManager.Instance.PlayMusic(_tracks[trackIndex]);
            }

            UpdateIcons();
        }

        public void SaveTrack(int trackIndex)
        {
            string documentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            // On macOS the folder is built as Personal/Documents instead of taking the MyDocuments
            // result.
            if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                documentsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Documents");
            }

            string productName = Application.productName;

            // Walking from the end keeps the remaining indices valid while characters are removed;
            // anything other than letters, digits and whitespace is dropped, so "Sea: Quest!"
            // becomes "Sea Quest".
            for (int i = productName.Length - 1; i >= 0; i--)
            {
                if (!char.IsLetterOrDigit(productName[i]) && !char.IsWhiteSpace(productName[i]))
                {
                    productName = productName.Remove(i, 1);
                }
            }

            documentsFolder = Path.Combine(documentsFolder, productName);

            _confirmationWindow.Show(documentsFolder, trackIndex);
        }

        public void SaveTrack(int trackIndex, string documentsPath)
        {
            if (!Directory.Exists(documentsPath))
            {
                Directory.CreateDirectory(documentsPath);
            }

            // The source is StreamingAssets/Soundtrack/<name> for the same index. Overwrite is
            // true, so saving twice replaces the earlier copy.
            File.Copy(Path.Combine(Application.streamingAssetsPath, "Soundtrack", _trackNames[trackIndex]), Path.Combine(documentsPath, _trackNames[trackIndex]), true);
        }

        private void UpdateIcons()
        {
            for (int i = 0; i < _playPauseButtons.Length; i++)
            {
                Button button = _playPauseButtons[i];

                // Button indices line up with track indices, and only the playing track's button
                // gets the pause sprites.
                button.GetComponent<Image>().sprite = i == _currentPlaying ? _pauseSpriteState.NormalSprite : _playsSpriteState.NormalSprite;
                button.spriteState = i == _currentPlaying ? _pauseSpriteState.SpriteState : _playsSpriteState.SpriteState;
            }
        }
    }
}
