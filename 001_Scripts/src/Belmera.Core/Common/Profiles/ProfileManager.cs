/*
 * Keeps one active PlayerProfile in memory and stores each profile as a DataContract-serialized
 * "<name>.profile" file under the static ProfilesPath, plus a pointer file holding the active
 * name. GetActiveProfile loads lazily from the pointer, while SetActiveProfile switches, rewrites
 * the pointer and saves. The profile is saved again on application quit. ProfilesPath must be set
 * before any call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Belmera.Utils.Singleton;

namespace Belmera.Common.Profiles
{
	public class ProfileManager : ApplicationSingleton<ProfileManager>
	{
		private const string ProfileExtension = ".profile";
		private const string ActiveProfileFile = "active_profile";

		private PlayerProfile _activeProfile;

		public static string ProfilesPath { get; set; }
		public static bool CurrentProfileCorrupted { get; set; }
		public static string CorruptedProfileName { get; private set; }

		/// <summary>
		/// Returns null when no pointer file exists or when the loaded profile is not a T; the
		/// first load fixes the concrete type.
		/// </summary>
		public T GetActiveProfile<T>() where T : PlayerProfile
		{
			if (_activeProfile == null)
			{
				string activeProfileFile = Path.Combine(ProfilesPath, ActiveProfileFile);
				if (File.Exists(activeProfileFile))
				{
					_activeProfile = LoadProfile(File.ReadAllText(activeProfileFile), typeof(T));
				}
			}
			return _activeProfile as T;
		}

		public void SetActiveProfile<T>(string profileName) where T : PlayerProfile
		{
			// The same name keeps the in-memory instance, with any unsaved changes, instead of
			// rereading the file.
			if (_activeProfile == null || _activeProfile.PlayerName != profileName)
			{
				_activeProfile = LoadProfile(profileName, typeof(T));
			}
			Directory.CreateDirectory(ProfilesPath);
			File.WriteAllText(Path.Combine(ProfilesPath, ActiveProfileFile), profileName);
			// Saving at once writes the file for a newly created profile, so it shows up in
			// GetProfileNames.
			SaveActiveProfile();
		}

		public void SaveActiveProfile()
		{
			if (_activeProfile == null)
			{
				return;
			}
			Directory.CreateDirectory(ProfilesPath);
			// File.Create truncates any existing file before the profile is written by its runtime
			// type.
			using (FileStream stream = File.Create(GetProfileFile(_activeProfile.PlayerName)))
			{
				new DataContractSerializer(_activeProfile.GetType()).WriteObject(stream, _activeProfile);
			}
		}

		private void OnApplicationQuit()
		{
			SaveActiveProfile();
		}

		public List<string> GetProfileNames()
		{
			if (!Directory.Exists(ProfilesPath))
			{
				return new List<string>();
			}
			return Directory.GetFiles(ProfilesPath, "*" + ProfileExtension)
				.Select(Path.GetFileNameWithoutExtension)
				.Where(profileName => profileName.Length > 0)
				.OrderBy(profileName => profileName)
				.ToList();
		}

		public void DeleteProfile<T>(string profileName) where T : PlayerProfile
		{
			File.Delete(GetProfileFile(profileName));
			if (_activeProfile != null && _activeProfile.PlayerName == profileName)
			{
				// With no profiles left this activates the empty name; the saved ".profile" file
				// is then hidden from GetProfileNames.
				SetActiveProfile<T>(GetProfileNames().FirstOrDefault() ?? string.Empty);
			}
		}

		private PlayerProfile LoadProfile(string profileName, Type profileType)
		{
			string profileFile = GetProfileFile(profileName);
			if (File.Exists(profileFile))
			{
				try
				{
					using (FileStream stream = File.OpenRead(profileFile))
					{
						PlayerProfile profile = (PlayerProfile)new DataContractSerializer(profileType).ReadObject(stream);
						// The name comes from the file name, overriding any name stored inside the
						// file.
						profile.PlayerName = profileName;
						return profile;
					}
				}
				catch (Exception)
				{
					// Any read or deserialization failure lands here and falls through to a fresh
					// profile; nothing here clears these static flags.
					CurrentProfileCorrupted = true;
					CorruptedProfileName = profileName;
				}
			}
			// profileType needs a public parameterless constructor.
			PlayerProfile newProfile = (PlayerProfile)Activator.CreateInstance(profileType);
			newProfile.PlayerName = profileName;
			return newProfile;
		}

		private static string GetProfileFile(string profileName)
		{
			return Path.Combine(ProfilesPath, profileName + ProfileExtension);
		}
	}
}
