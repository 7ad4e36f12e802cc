/*
 * Options window. Show records the current volumes for Discard, puts them on the sliders, raises
 * the static onShow so each switch reloads its value, and enables the background image. Slider
 * changes go to the profile and AudioManager at once. Discard raises onDiscard for the switches,
 * restores the recorded volumes and closes; Close alone keeps every change.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using Belmera.Utils.Singleton;
using Belmera.Common.Profiles;
using Belmera.Common.Audio;

namespace Option
{
    public class Options : Window
    {
        [SerializeField]
        private Slider soundSlider;
        [SerializeField]
        private Slider musicSlider;
        [SerializeField]
        private Image imageBackGround;

        private float _initialSound;
        private float _initialMusic;

        /// <summary>
        /// Static events shared by all switch instances. Each switch subscribes in Start and
        /// removes itself in OnDestroy.
        /// </summary>
        public static Action onShow;
        public static Action onDiscard;

        public override void Show()
        {
            base.Show();
            Profile.PiratesPlayerProfile profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>();

            // The volumes are captured before the sliders are set.
            _initialMusic = profile.MusicVolume;
            _initialSound = profile.SoundVolume;

            soundSlider.value = _initialSound;
            musicSlider.value = _initialMusic;

            onShow?.Invoke();
            imageBackGround.enabled = true;
        }

        #region OnChange

        public void OnSoundChange(float value)
        {
            // The new volume is written to the active profile first. SetActiveProfile is then
            // called with that profile's own name, and AudioManager gets the value last.
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>().SoundVolume = value;
            SceneSingleton<ProfileManager>.Instance.SetActiveProfile<Profile.PiratesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>().PlayerName);

            SceneSingleton<AudioManager>.Instance.SetSoundVolume(value);
        }

        public void OnMusicChange(float value)
        {
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>().MusicVolume = value;
            SceneSingleton<ProfileManager>.Instance.SetActiveProfile<Profile.PiratesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>().PlayerName);
            
            SceneSingleton<AudioManager>.Instance.SetMusicVolume(value);
        }

        #endregion

        /// <summary>
        /// Выйти из настроек без сохранения
        /// </summary>
        public void Discard()
        {
            // The switches restore their remembered values before the volumes are reset and the
            // window closes.
            onDiscard?.Invoke();

            Profile.PiratesPlayerProfile profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>();

            profile.SoundVolume = _initialSound;
            profile.MusicVolume = _initialMusic;

            SceneSingleton<AudioManager>.Instance.SetSoundVolume(_initialSound);
            SceneSingleton<AudioManager>.Instance.SetMusicVolume(_initialMusic);

            SceneSingleton<ProfileManager>.Instance.SetActiveProfile<Profile.PiratesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>().PlayerName);

            Close();
        }

        public override void Close()
        {
            base.Close();
            // The background is hidden on every close, including the one from Discard.
            imageBackGround.enabled = false;
        }
    }
}
