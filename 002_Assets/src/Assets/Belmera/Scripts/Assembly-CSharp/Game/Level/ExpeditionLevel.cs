/*
 * Expedition marker whose progress is a collected count measured against the first win condition
 * of its PiratesLevelConfig. Until the target is met it shows "collected/needed". Once met, it
 * records the level as done, shows a map chest, and plays the chest's open idle state if the chest
 * was opened in this scene. SelectLastLevel calls IsCheckExpeditionOpen and then AnimationChest,
 * which opens the chest after a delay, flies coins and raises the ship upgrade counter.
 */
using System.Collections;
using Profile;
using SeaBattle;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Game.LevelObject.Components.AudioComponent;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LevelMap
{
    /// <summary>
    /// Класс отвечающий за экспедицию
    /// </summary>
    public class ExpeditionLevel : BaseLevel
    {
        [SerializeField] private PiratesLevelConfig config;
        [SerializeField] private Resource resourceCount;
        [SerializeField] private TextMeshProUGUI textCount;
        [SerializeField] private Sprite sprite_Designations_Select;
        [SerializeField] private Sprite sprite_Designations_Complete;
        [SerializeField] private SpriteRenderer spriteRenderComplete_Designations;
        [SerializeField] private SpriteRenderer spriteRenderComplete_Stand;
        [SerializeField] private GameObject mapChest;
        [SerializeField] private Animator animator;
        [SerializeField] private FlyResource flyResource;
        [SerializeField] private Resource resourceShipUpgrade;
        [SerializeField] private AudioData audioDataOpenChest;

        /// <summary>
        /// Per-scene opened flag, keyed by the level resource name followed by the active scene's
        /// name.
        /// </summary>
        private bool _isCheckOpen => _profiler.GetPersistentResourceCount(resourceLevel.name + SceneManager.GetActiveScene().name) > 0;
        protected override void Awake()
        {
            base.Awake();
            
            if(IsColliderCheck_Next() == false)
                return;

            // First() throws if the config has no win conditions.
            var neededCount = config.WinConditions.First().NeededCount;
            var countCollect = (int)_profiler.GetPersistentResourceCount(resourceCount.name);
            // Clamping turns any surplus into completion: 7 collected with 5 needed becomes 5 and
            // matches.
            countCollect = Mathf.Clamp(countCollect, 0, neededCount);
            
            spriteRenderComplete_Stand.gameObject.SetActive(true);
            spriteRenderComplete_Designations.sprite = sprite_Designations_Select;
            if ( neededCount == countCollect)
            {
                if (IsCheckLevelPersistenResource() == false)
                {
                    // Writes 1 only while the level count is still zero, so an existing larger
                    // value is kept.
                    _profiler.SavePersistentResourceCount(resourceLevel.name, 1);
                }
                spriteRenderComplete_Stand.gameObject.SetActive(true);
                spriteRenderComplete_Designations.gameObject.SetActive(false);
                mapChest.gameObject.SetActive(true);
                if (_isCheckOpen)
                {
                    animator.SetTrigger("Idle_Open");
                    
                }
                return;
            }
            if (textCount != null)
            {
                textCount.gameObject.SetActive(true);
                // Shown only for an incomplete expedition, for example "3/5".
                textCount.text = countCollect.ToString("f0") + "/" + neededCount.ToString("f0");
            }
        }

        /// <summary>
        /// Returns true at most once per chest and scene. It needs an active chest, which Awake
        /// enables only when the expedition is complete. It returns false if the opened flag is
        /// already set; otherwise it sets the flag and returns true.
        /// </summary>
        public bool IsCheckExpeditionOpen()
        {
            if (!mapChest.activeInHierarchy)
            {
                return false;
            }

            if (_profiler.GetPersistentResourceCount(resourceLevel.name + SceneManager.GetActiveScene().name) > 0)
            {
                return false;
            }
            _profiler.SavePersistentResourceCount(resourceLevel.name + SceneManager.GetActiveScene().name, 1);
            return true;
        }

        public override void Openlvl()
        {
            // Stores 100 collected, so the next Awake treats the expedition as complete whenever
            // neededCount is 100 or less.
            _profiler.SavePersistentResourceCount(resourceCount.name, 100);
        }

        public void AnimationChest()
        {
            StartCoroutine(DelayAnimation());
        }

        private IEnumerator DelayAnimation()
        {
            yield return new WaitForSeconds(1f);
            animator.SetTrigger("Open");
            flyResource.CreateCoinsLevelMap(resourceLevel, transform);
            var profiler = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();
            // The counter skips 9 and stops at 10: a stored 8 becomes 10, a stored 9 becomes 10,
            // and a stored 10 stays 10 after clamping.
            var countUpgrade = (int)profiler.GetPersistentResourceCount(resourceShipUpgrade.name);
            countUpgrade += 1;
            if (countUpgrade == 9)
            {
                countUpgrade = 10;
            }
            countUpgrade = Mathf.Clamp(countUpgrade, 0, 10);
            profiler.SavePersistentResourceCount(resourceShipUpgrade.name, countUpgrade);
            // Refreshes the upgrade button's indicator after the new count is saved.
            SceneSingleton<ButtonUpgradeShipLevelMap>.Instance.CheckIndicatorUpgrade();
            if (audioDataOpenChest != null)
                SceneSingleton<AudioManager>.Instance.PlaySound(null, audioDataOpenChest);
        }
    }
}
