using System.Collections.Generic;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Achieves
{
    public class UnlockAchievesMeta : BaseUnlocedMeta
    {
        [SerializeField, LocalizationKey] protected string keyLocalizationName;
        [SerializeField, LocalizationKey] protected string keyLocalizationDescription;
        [SerializeField] protected List<Resource> listPersistenResource;
        [SerializeField] protected Transform pointToolTip;

        /// <summary>
        /// Default unlock rule: resourceUnloc has a persistent count of at least 1 in the active
        /// profile. BattleShipMeta writes 100 there.
        /// </summary>
        protected virtual bool IsCheckUnloced()
        {
            return SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>().GetPersistentResourceCount(resourceUnloc.name) >= 1;
        }

        protected virtual void OnMouseEnter()
        {
        }

        /// <summary>
        /// Leaving the object always closes the shared achievement tooltip, even though entering
        /// does nothing here.
        /// </summary>
        protected virtual void OnMouseExit()
        {
            SceneSingleton<AchievesToolTip>.Instance.CloseToolTipAchieves();
        }
    }
}
