/*
 * Plays one looping music track and any number of sound effects, each sound on a new AudioSource
 * added per call. Init runs from the singleton Awake and reads music and sound volume from the
 * active PlayerProfile, so a profile must be loadable at that point. StopSound stops and destroys
 * an AudioSource that PlaySound returned.
 */
using Belmera.Common.Profiles;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Audio
{
	public class AudioManager : ApplicationSingleton<AudioManager>
	{
		private AudioSource _musicSource;
		private float _soundVolume = 1f;

		protected override void Init()
		{
			_musicSource = gameObject.AddComponent<AudioSource>();
			_musicSource.loop = true;
			PlayerProfile profile = ProfileManager.Instance.GetActiveProfile<PlayerProfile>();
			_musicSource.volume = profile.MusicVolume;
			_soundVolume = profile.SoundVolume;
		}

		public void PlayMusic(AudioClip audioClip)
		{
			_musicSource.clip = audioClip;
			_musicSource.Play();
		}

		public AudioSource PlaySound(AudioComponent source, AudioData audioData)
		{
			// The source goes on the given component's GameObject, or on the manager's own object
			// when source is null.
			AudioSource audioSource = (source != null ? source.gameObject : gameObject).AddComponent<AudioSource>();
			audioSource.clip = audioData.Clip;
			audioSource.loop = audioData.Loop;
			// Volume is the asset volume scaled by the current sound volume, e.g. 0.8 × 0.5 = 0.4;
			// SetSoundVolume changes only sounds started afterwards.
			audioSource.volume = audioData.Volume * _soundVolume;
			audioSource.Play();
			return audioSource;
		}

		public void StopSound(AudioSource audioSource)
		{
			if (audioSource == null)
			{
				return;
			}
			audioSource.Stop();
			Destroy(audioSource);
		}

		public void SetSoundVolume(float value)
		{
			_soundVolume = value;
		}

		public void SetMusicVolume(float value)
		{
			_musicSource.volume = value;
		}
	}
}
