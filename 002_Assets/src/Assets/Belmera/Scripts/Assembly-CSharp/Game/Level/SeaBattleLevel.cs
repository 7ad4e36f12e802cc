/*
 * Sea battle marker. After the BaseLevel setup, an unlocked battle shows its stand with a select
 * or complete designation. The marker also shows the saved count as a percentage and the level
 * number.
 */
using LevelMap;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.TextComponent;
using TMPro;
using UnityEngine;

namespace LevelMap
{
    /// <summary>
    /// Класс отвечающий за морские сражения
    /// </summary>
    public class SeaBattleLevel : BaseLevel
    {
        [SerializeField] protected Sprite sprite_Designations_Select;
        [SerializeField] protected Sprite sprite_Designations_Complete;
        [SerializeField] private SpriteRenderer spriteRenderComplete_Designations;
        [SerializeField] private SpriteRenderer spriteRenderComplete_Stand;
        [SerializeField] private TextMeshProUGUI textNumber;
        [SerializeField] private TextMeshProUGUI textResource;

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
                    spriteRenderComplete_Designations.sprite = sprite_Designations_Complete;
                }
            }

            var countStar = (int)CountResource;
            // The check truncates to an int, so a count below 1, such as 0.5, shows no percentage,
            // while 100 shows "100%".
            if (countStar > 0)
            {
                textResource.text = CountResource.ToString("f0") + "%";
            }

            textNumber.text = numberLvl;
        }

        public override void Openlvl()
        {
            // Saves 100, which Awake shows as "100%" and treats as complete.
            _profiler.SavePersistentResourceCount(resourceLevel.name, 100);
        }
    }
}
