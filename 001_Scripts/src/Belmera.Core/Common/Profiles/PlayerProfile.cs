/*
 * Serializable base for per-player settings, with defaults of fullscreen, system cursor and both
 * volumes at 1. The player name can be set only inside its assembly, and subclasses define how
 * persistent resource counts are stored.
 */
using System;

namespace Belmera.Common.Profiles
{
	[Serializable]
	public abstract class PlayerProfile
	{
		private string _playerName;
		/// <summary>
		/// These defaults apply to fresh profiles built by ProfileManager; a deserialized profile
		/// takes its values from its file.
		/// </summary>
		private bool _fullscreen = true;
		private bool _systemCursor = true;
		private float _musicVolume = 1f;
		private float _soundVolume = 1f;

		public string PlayerName
		{
			get => _playerName;
			internal set => _playerName = value;
		}

		public bool Fullscreen
		{
			get => _fullscreen;
			set => _fullscreen = value;
		}

		public bool SystemCursor
		{
			get => _systemCursor;
			set => _systemCursor = value;
		}

		public float MusicVolume
		{
			get => _musicVolume;
			set => _musicVolume = value;
		}

		public float SoundVolume
		{
			get => _soundVolume;
			set => _soundVolume = value;
		}

		public abstract float GetPersistentResourceCount(string resourceName);

		public abstract void SavePersistentResourceCount(string resourceName, float resourceCount);
	}
}
