/*
 * Numbered level marker. On top of the BaseLevel setup it shows a stand when unlocked, a select
 * designation until the level is completed, one star sprite picked by the saved count, and the
 * level number. Its hover tooltip also says whether the level's hidden object was found.
 */
using System.Collections.Generic;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

namespace LevelMap
{
    /// <summary>
    /// Класс отвечающий за отвечающий за уровни
    /// </summary>
    public class Level : BaseLevel
    {
        [SerializeField] protected Sprite sprite_Designations_Select;
        [SerializeField] private SpriteRenderer spriteRenderComplete_Designations;
        [SerializeField] private SpriteRenderer spriteRenderComplete_Stand;
        [SerializeField] private TextMeshProUGUI textNumber;
        [SerializeField] private List<SpriteRenderer> listStarSpriteRenderer;
        [SerializeField] private Resource resourceHiddenObject;
        [SerializeField, Belmera.Common.Localization.LocalizationKey] private string keyLocalizationNotFound;
        [SerializeField] private Sprite spiteNotFound;
        [SerializeField, Belmera.Common.Localization.LocalizationKey] private string keyLocalizationFound;
        [SerializeField] private Sprite spiteFound;
        
        protected override void Awake()
        {
            base.Awake();

            if (IsColliderCheck_Next())
            {
                spriteRenderComplete_Stand.gameObject.SetActive(true);
                if (IsCheckLevelPersistenResource() == false)
                {
                    spriteRenderComplete_Designations.sprite = sprite_Designations_Select;
                }
                else
                {
                    // A completed level hides the designation instead of changing its sprite.
                    spriteRenderComplete_Designations.gameObject.SetActive(false);
                }
            }

            // The saved count is truncated to an int and used directly as an index, so 3 activates
            // listStarSpriteRenderer[3] and zero activates none. The list needs an entry at every
            // index the count can reach.
            var countStar = (int)CountResource;
            if (countStar != 0)
            {
                listStarSpriteRenderer[countStar].gameObject.SetActive(true);
            }

            textNumber.text = numberLvl;
        }

        protected override void OnMouseEnter()
        {
            if (IsPointerOverUIObject()) return;
            // Counts as found when the profile holds 1 or more under the hidden-object resource
            // name concatenated with sceneLoading.
            var isFound = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>().GetPersistentResourceCount(resourceHiddenObject.name + sceneLoading) >= 1;
            var sprite = isFound ? spiteFound : spiteNotFound;
            var localization = isFound ? keyLocalizationFound : keyLocalizationNotFound;
            SceneSingleton<ToolTip_levelMap>.Instance.SelectTooltip(this.transform, SceneSingleton<LocalizationManager>.Instance.GetString(keyLocalizationNameScene) + " " + numberLvl, sprite
                ,SceneSingleton<LocalizationManager>.Instance.GetString(localization));
        }

        public override void Openlvl()
        {
            // Saves 3, which Awake reads as star index 3.
            _profiler.SavePersistentResourceCount(resourceLevel.name, 3f);
        }
    }
}
