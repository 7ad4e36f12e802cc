/*
 * Derives directly from UnlockAchievesMeta. Hovering shows the localized texts and how many listed
 * resources have a persistent count of 1 or more, as "count / countResource", at pointToolTip.
 */
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;

namespace Achieves
{
    public class SailManAchievesMeta : UnlockAchievesMeta
    {
        protected override void OnMouseEnter()
        {
            var name = SceneSingleton<LocalizationManager>.Instance.GetString(keyLocalizationName);
            var description = SceneSingleton<LocalizationManager>.Instance.GetString(keyLocalizationDescription);
            float count = 0;
            var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();
            for (int i = 0; i < listPersistenResource.Count; i++)
            {
                // A single recorded unit is enough to qualify, e.g. counts 1, 0 and 0 give "1 /
                // countResource".
                if (profile.GetPersistentResourceCount(listPersistenResource[i].name) >= 1) count++;
            }
            var countText = count + " / " + countResource;
            SceneSingleton<AchievesToolTip>.Instance.CalculateToolTipAchieves(pointToolTip.position, _listSpriteRenderer[^1].sprite, name, description, countText);
        }
    }
}
