/*
 * Unlocks an achievement from resource counts. A resource qualifies when its persistent count
 * reaches countComplete. Once at least countResource resources qualify, CheckAchieves writes 100
 * to resourceUnloc in the active profile.
 */
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Achieves
{
    public class BattleShipMeta : UnlockAchievesMeta
    {
        [SerializeField] protected int countComplete;

        protected override void Start()
        {
            // Runs first so the saved unlock is already in the profile when base.Start runs.
            CheckAchieves();
            base.Start();
        }

        public void CheckAchieves()
        {
            var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();
            if (IsCheckUnloced()) profile.SavePersistentResourceCount(resourceUnloc.name, 100);
        }
        protected override bool IsCheckUnloced()
        {
            float count = 0;
            var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();
            for (int i = 0; i < listPersistenResource.Count; i++)
            {
                if (profile.GetPersistentResourceCount(listPersistenResource[i].name) >= countComplete) count++;
            }
            // E.g. countComplete 3, counts 3, 1 and 5, and countResource 2: two resources qualify,
            // so it returns true.
            return count >= countResource;
        }
    }
}
