/*
 * A profile selection window that mirrors ProfileManager's profile names into a fixed set of row
 * objects, each with a Toggle and a text label. UpdateUI rebuilds the rows and the add and delete
 * button states from the manager. Deleting and changing read the chosen name back from a row's
 * label, call the manager, and then refresh the dependent UI. Changing profile also reapplies the
 * new profile's sound and music volumes and the system cursor, and rechecks the screen size when
 * the fullscreen setting differs, before the window closes.
 */
using System.Collections.Generic;
using GameCursor;
using Belmera.Common.Audio;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Main
{
    public class Profiles : Window
    {
        [SerializeField]
        private GameObject[] _playerStrings;

        [SerializeField]
        private Button _addPlayer;

        [SerializeField]
        private Button _deletePlayer;

        [SerializeField]
        private ToggleGroup _toggleGroup;

        /// <summary>
        /// Looks for an inactive row to decide whether adding is allowed, then shows the window and
        /// refreshes it from the manager's list.
        /// </summary>
        public override void Show()
        {
            bool hasEmptySlot = false;
            for (int i = 0; i < _playerStrings.Length; i++)
            {
                if (!_playerStrings[i].activeInHierarchy)
                {
                    hasEmptySlot = true;
                    break;
                }
            }

            if (!hasEmptySlot)
            {
                _addPlayer.interactable = false;
            }

            base.Show();
            UpdateUI();
        }

        public void UpdateUI()
        {
            List<string> profileNames = ProfileManager.Instance.GetProfileNames();

            // The row count caps the number of profiles: with 5 rows, adding is enabled only while
            // fewer than 5 names exist, and deleting needs at least 2 names, so the last profile
            // cannot be removed here.
            _addPlayer.interactable = profileNames.Count < _playerStrings.Length;
            _deletePlayer.interactable = profileNames.Count > 1;

            for (int i = 0; i < _playerStrings.Length; i++)
            {
                GameObject playerString = _playerStrings[i];

                // Rows map to names by index, and a row is checked when its name equals the active
                // profile's name. Unused rows are unchecked before they are hidden so that a
                // hidden row cannot stay selected.
                if (i < profileNames.Count)
                {
                    playerString.SetActive(true);
                    playerString.GetComponentInChildren<TextMeshProUGUI>().text = profileNames[i];
                    playerString.GetComponent<Toggle>().isOn = ProfileManager.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>().PlayerName == profileNames[i];
                }
                else
                {
                    playerString.GetComponent<Toggle>().isOn = false;
                    playerString.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Deletes only the first checked row's profile, using its label text as the profile name,
        /// then refreshes the greeting and the rows.
        /// </summary>
        public void DeleteSelectedPlayer()
        {
            foreach (GameObject playerString in _playerStrings)
            {
                if (playerString.GetComponent<Toggle>().isOn)
                {
                    string playerName = playerString.GetComponentInChildren<TextMeshProUGUI>().text;
                    ProfileManager.Instance.DeleteProfile<Profile.PiratesPlayerProfile>(playerName);
                    break;
                }
            }

            PlayerName.Instance.UpdatePlayerName();
            UpdateUI();
        }

        public void ChangeSelectedPlayer()
        {
            // The old fullscreen value is captured before switching so that a change can be
            // detected afterwards.
            bool wasFullscreen = ProfileManager.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>().Fullscreen;

            // Only the first active toggle is used; if none is active the profile stays the same
            // and its settings are reapplied below.
            foreach (Toggle toggle in _toggleGroup.ActiveToggles())
            {
                ProfileManager.Instance.SetActiveProfile<Profile.PiratesPlayerProfile>(toggle.GetComponentInChildren<TextMeshProUGUI>().text);
                break;
            }

            AudioManager.Instance.SetSoundVolume(ProfileManager.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>().SoundVolume);
            AudioManager.Instance.SetMusicVolume(ProfileManager.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>().MusicVolume);
            CursorManager.Instance.UpdateSystemCursor();

            if (wasFullscreen != ProfileManager.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>().Fullscreen)
            {
                ScreenSizeManager.Instance.CheckScreenSize();
            }

            Close();

            // The greeting is refreshed only when the new profile is not flagged as corrupted,
            // since ProfileErrorWindow handles that case.
            if (!ProfileManager.CurrentProfileCorrupted)
            {
                PlayerName.Instance.UpdatePlayerName();
            }
        }
    }
}
