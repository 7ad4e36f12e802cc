using System.Collections.Generic;
using Achieves;
using Belmera.Game.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Scenes;

namespace Example
{
    // The second level's scene, as far as its areas have come in: the collector levels' unlock and an achievement that pops up
    // when the buildings completed over all levels reach its goal.
    public static class Level2Scene
    {
        public static void Populate()
        {
            new GameObject("CollectorUnlock").AddComponent<ResourceUnloced_lvl>();
            Transform canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            GameObject popup = Child("AchievementPopup", canvas);
            Child("AchievementAnimation", popup.transform).AddComponent<Animator>();
            Add<AchievesUnloced>(popup, ("icon", Child("AchievementIcon", popup.transform).AddComponent<Image>()),
                ("textHeading", Child("AchievementHeading", popup.transform).AddComponent<TextMeshProUGUI>()),
                ("textDescription", Child("AchievementDescription", popup.transform).AddComponent<TextMeshProUGUI>()));
            Add<BaseAchieves>(new GameObject("EnterpriserAchievement"), ("countToCompleteAchieves", 5),
                ("listResourceAchieves", new List<Resource> { Asset<Resource>("Buildings_Built") }), ("spriteAchieves", Sprite("EnterpriserTrophy")),
                ("resourceUnlocked", Asset<Resource>("Achieve_Enterpriser")), ("keyLocalizationHeading", "Achieve_Enterpriser"),
                ("keyLocalizationDescription", "Achieve_Enterpriser_desc"));
        }
    }
}
