/*
 * Player profile with two separate save slots, chosen by GameMode. Stars consumed, level results,
 * persistent resource counts and achievements are each kept in two-element arrays, and every
 * accessor reads or writes only the slot for the current mode. Initialize runs automatically on
 * load, points ProfileManager at a per-user data folder, and makes sure an active profile of this
 * type exists.
 */
using System.Collections.Generic;
using Belmera.Common.Profiles;
using UnityEngine;
using System.IO;
using System;
using System.Linq;
using Belmera.Utils.Singleton;

namespace Profile
{
    /// <summary>
    /// Plain record of one level's outcome, created on demand by GetLevelResult.
    /// </summary>
    [Serializable]
    public class LevelResult
    {
        string _levelName;
        bool _complete;
        int _starsCount;
        
        public string LevelName{
            get{return _levelName;}
            set{_levelName = value;}
        }

        public bool Complete{
            get{return _complete;}
            set{_complete = value;}
        }

        public int StarsCount{
            get{return _starsCount;}
            set{_starsCount = value;}
        }
    }

    [Serializable]
    public class PiratesPlayerProfile : PlayerProfile
    {
        private const string postfix = "CE";

        private int[] _starsConsumed;
        private int _gameMode;
        /// <summary>
        /// Each per-mode field holds exactly two entries, so GameMode must stay 0 or 1 or every
        /// accessor throws IndexOutOfRangeException.
        /// </summary>
        private List<LevelResult>[] _levelResults;
        private List<PeristentResource>[] _peristentResources;
        private List<string>[] _achievements;
        private static bool _initialized;
        
        /// <summary>
        /// With no argument, Unity calls this after the first scene loads; the static flag makes
        /// any later call do nothing.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        public static void Initialize()
        {
            if(_initialized)
                return;
            
            // The default location is a nested folder chain under the roaming application data
            // folder, ending in the postfix folder.
            string profilesPath = Path.Combine( Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), 
                Path.Combine("DalvetraEntertainment",
                    Path.Combine("TaldaRex", Path.Combine("Merchants of the Caribbean Collector's Edition", postfix))));

            // UNITY_STANDALONE_OSX
            if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
            {
                // On macOS the same chain is rooted at ~/Library/Application Support instead.
                profilesPath = Path.Combine(new string[]{Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Library", "Application Support", "DalvetraEntertainment", "TaldaRex", "Merchants of the Caribbean Collector's Edition", postfix }) ;
            }

            ProfileManager.ProfilesPath = profilesPath;
            
            // When no active profile of this type exists yet, one is set with an empty name.
            if (ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>() == null)
                ProfileManager.Instance.SetActiveProfile<PiratesPlayerProfile>( "" );
            
            _initialized = true;
        }
        

        /// <summary>
        /// Sums the stars of the current mode's level results; an empty list gives 0.
        /// </summary>
        public int TotalStarsCount{ get{
            int total = 0;
            foreach(LevelResult result in _levelResults[_gameMode])
            {
                total += result.StarsCount;
            }
            return total;
        }}
        public int StarsConsumed{ get{return _starsConsumed[_gameMode];}}

		public int GameMode{ get{return _gameMode;} set{ _gameMode = value;}}

        public PiratesPlayerProfile()
        {
            // Mode 1 is the default slot.
            _gameMode = 1;
            _starsConsumed = new int[2];
            _achievements = new List<string>[2];
            _achievements[0] = new List<string>();
            _achievements[1] = new List<string>();
            _peristentResources = new List<PeristentResource>[2];
            _peristentResources[0] = new List<PeristentResource>();
            _peristentResources[1] = new List<PeristentResource>();
            _levelResults = new List<LevelResult>[2];
            _levelResults[0] = new List<LevelResult>();
            _levelResults[1] = new List<LevelResult>();            
        }

        /// <summary>
        /// Get-or-create: a level not seen before gets a new result (not complete, 0 stars) added
        /// to the current mode's list, so a lookup alone can grow the list.
        /// </summary>
        public LevelResult GetLevelResult(string levelName)
        {
            foreach(LevelResult levelResult in _levelResults[_gameMode])
            {
                if(levelResult.LevelName == levelName)
                    return levelResult;
            }
            LevelResult newLevelResult = new LevelResult{LevelName = levelName};
            _levelResults[_gameMode].Add(newLevelResult);

            return newLevelResult;
        }

        public override float GetPersistentResourceCount(string resourceName)
        {
            foreach(PeristentResource resource in _peristentResources[_gameMode])
            {
                if(resource.Name == resourceName)
                    return resource.Count;
            }

            // A missing resource and one stored as 0 both return 0.
            return 0;
        }
        
        public void ConsumeStars(int count)
        {
            _starsConsumed[_gameMode] += count;
        }

        /// <summary>
        /// Updates the first entry with a matching name, otherwise appends one, so writing only
        /// through here keeps each name once per mode.
        /// </summary>
        public override void SavePersistentResourceCount(string resourceName, float resourceCount)
        {
            bool modified = false;
            foreach(PeristentResource resource in _peristentResources[_gameMode])
            {
                if(resource.Name == resourceName)
                {
                    resource.Count = resourceCount;
                    modified = true;
                    break;
                }
            }

            if(!modified)
                _peristentResources[_gameMode].Add(new PeristentResource(resourceName, resourceCount));
        }

        public bool IsAchievementComplete(string achievementName)
        {
            return _achievements[_gameMode].Contains(achievementName);
        }

        public void CompleteAchievement(string achievementName)
        {
            // The Contains check keeps each achievement listed once per mode.
            if(!_achievements[_gameMode].Contains(achievementName))
                _achievements[_gameMode].Add(achievementName);
        }
    }
}
