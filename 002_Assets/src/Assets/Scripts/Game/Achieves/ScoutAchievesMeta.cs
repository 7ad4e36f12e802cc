/*
 * Shows an achievement tooltip on hover, anchored at pointToolTip and using the last sprite in
 * _listSpriteRenderer as its icon. It gives the localized name and description plus progress,
 * which is the summed profile count of every resource in listPersistenResource against
 * countResource.
 */
using Achieves;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using System.Linq;
using UnityEngine;

public class ScoutAchievesMeta : UnlockAchievesMeta
{
    protected override void OnMouseEnter()
    {
        var nameText = SceneSingleton<LocalizationManager>.Instance
                   .GetString(keyLocalizationName);

        var descriptionText = SceneSingleton<LocalizationManager>.Instance
            .GetString(keyLocalizationDescription);

        float value = 0f;
        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();

        for (int i = 0; i < listPersistenResource.Count; i++)
        {
            value += profile.GetPersistentResourceCount(listPersistenResource[i].name);
        }

        // For example, counts of 2 and 3 with countResource 10 give the text 5 / 10.
        var resourceCount = value + "" + " / " + countResource;

        SceneSingleton<AchievesToolTip>.Instance
            .CalculateToolTipAchieves(pointToolTip.position,
                                    _listSpriteRenderer.Last().sprite,
                                      nameText, descriptionText, resourceCount);
    }
}
