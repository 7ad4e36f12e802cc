/*
 * Checks one achievement against the active PiratesPlayerProfile. At Start it sums the persistent
 * counts of the listed resources. Once the sum reaches countToCompleteAchieves, it writes 100 to
 * the unlock resource and asks the scene's AchievesUnloced popup to show the sprite and localized
 * texts.
 */
using System.Collections.Generic;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Achieves
{
    public class BaseAchieves : MonoBehaviour
    {
        /// <summary>
        /// The summed counts are compared against this threshold, e.g. 10 is met by counts 4 and 6.
        /// </summary>
        [SerializeField] protected int countToCompleteAchieves;
        [SerializeField] protected List<Resource> listResourceAchieves;
        [SerializeField] protected Sprite spriteAchieves;
        [SerializeField] protected Resource resourceUnlocked;
        [SerializeField, LocalizationKey] protected string keyLocalizationHeading;
        [SerializeField, LocalizationKey] protected string keyLocalizationDescription;

        /// <summary>
        /// Looked up on every access, so it reflects whichever profile is active at that moment.
        /// </summary>
        protected PiratesPlayerProfile _profile => SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();
        /// <summary>
        /// Done when the unlock resource reads 90 or more. The 100 written below passes this check,
        /// so a completed achievement is skipped on later runs.
        /// </summary>
        protected bool _isComplete => (int)_profile.GetPersistentResourceCount(resourceUnlocked.name) >= 90;
        
        protected virtual void Start()
        {
            // An empty list would sum to 0, so it is skipped here.
            if (listResourceAchieves.Count == 0) return;
            if (_isComplete) return;

            UpdateCountAchieve();
        }
        
        protected virtual void OnDestroy()
        {
            
        }

        protected virtual void UpdateCountAchieve()
        {
            if (_isComplete) return;
            float count= 0;
            for (int i = 0; i < listResourceAchieves.Count; i++)
            {
                count += _profile.GetPersistentResourceCount(listResourceAchieves[i].name);
            }

            // Counts are summed as floats across all listed resources, not checked per resource.
            if (countToCompleteAchieves <= count)
            {
                _profile.SavePersistentResourceCount(resourceUnlocked.name,100);
                // Needs an active AchievesUnloced in the scene, since FindObjectOfType returns the
                // first one found or null.
                FindObjectOfType<AchievesUnloced>().OpenAchieves(spriteAchieves, keyLocalizationHeading, keyLocalizationDescription );
            }
        }
    }
}
