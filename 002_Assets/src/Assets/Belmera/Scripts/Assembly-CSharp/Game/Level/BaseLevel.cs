/*
 * Shared behaviour for clickable level markers on the map. Each marker reads its progress from the
 * active PiratesPlayerProfile, shows its localized name in the map tooltip on hover, and on click
 * hands its scene and label to LevelMapManager. A static selection event links all subscribed
 * markers, so selecting one first hides the others' particles and then shows its own. Subclasses
 * extend Awake and call IsColliderCheck_Next to lock a marker whose previous level has no
 * progress.
 */
using System.Collections.Generic;
using Profile;
using Belmera.Common.Audio;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Game.Resources;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LevelMap
{
    /// <summary>
    /// Скрипт Base для уровней
    /// </summary>
    public class BaseLevel : MonoBehaviour, IOnLevelMouseHandler
    {
        [SerializeField] protected string numberLvl;
        [SerializeField, Belmera.Common.Localization.LocalizationKey] protected string keyLocalizationNameScene;
        [SerializeField] protected Resource resourceLevel;
        [SerializeField] private SpriteRenderer spriteRenderSelect;
        [SerializeField] protected SceneField sceneLoading;
        [SerializeField] private Resource resourceLevelPrevious;
        [SerializeField] private AudioData audioDataClick;
        [SerializeField] private ParticleSystem _particalSelect;
        private Collider2D _collider2D;
        /// <summary>
        /// Static, so one invocation list spans every marker. Each Awake that runs to the end adds
        /// its SelectSprite, and each OnDestroy removes it.
        /// </summary>
        private static System.Action<bool> _onSelectObject;

        public Resource ResourceLevel => resourceLevel;

        /// <summary>
        /// Resolved on every access rather than cached.
        /// </summary>
        protected PiratesPlayerProfile _profiler => SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();

        protected float CountResource => _profiler.GetPersistentResourceCount(resourceLevel.name);

        protected virtual void Awake()
        {
            // A marker without a level resource skips the rest of setup. Its particles stay as
            // authored, _collider2D stays null, and it never joins the selection event.
            if (resourceLevel == null)
                return;
            _particalSelect.gameObject.SetActive(false);
            _collider2D = GetComponent<Collider2D>();
            _onSelectObject += SelectSprite;
        }
        
        public virtual void Openlvl()
        {
            
        }
        
        protected virtual void OnMouseEnter()
        {
            // A UI element under the cursor blocks the tooltip. The null sprite and empty string
            // make ToolTip_levelMap hide its hidden-object row.
            if (IsPointerOverUIObject()) return;
            SceneSingleton<ToolTip_levelMap>.Instance.SelectTooltip(this.transform ,SceneSingleton<LocalizationManager>.Instance.GetString(keyLocalizationNameScene), null, string.Empty);
        }

        protected virtual void OnMouseExit()
        {
            SceneSingleton<ToolTip_levelMap>.Instance.CloseToolTip();
        }
        
        /// <summary>
        /// Returns true when there is no previous level or the previous level's count is above
        /// zero. Otherwise it disables the collider, which stops this marker's mouse callbacks, and
        /// returns false. Awake must already have stored _collider2D.
        /// </summary>
        protected bool IsColliderCheck_Next()
        {
            if (resourceLevelPrevious == null)
            {
                return true;
            }
            if (_profiler.GetPersistentResourceCount(resourceLevelPrevious.name) <= 0)
            {
                _collider2D.enabled = false;
                return false;
            }
            return true;
        }

        protected bool IsCheckLevelPersistenResource()
        {
            if (_profiler.GetPersistentResourceCount(resourceLevel.name) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does the same as a click but without the UI check and the sound. The label is the
        /// localized name, a space, then numberLvl. Invoking the event hides the particles of every
        /// subscribed marker, this one included, before this marker turns its own back on.
        /// </summary>
        public void Select()
        {
            SceneSingleton<LevelMapManager>.Instance.SetScene(sceneLoading, SceneSingleton<LocalizationManager>.Instance.GetString(keyLocalizationNameScene) + " " + numberLvl);
            _onSelectObject?.Invoke(false);
            _particalSelect.gameObject.SetActive(true);
            
        }

        protected bool IsPointerOverUIObject()
        {
            // Raycasts all EventSystem raycasters at the mouse position. Any hit counts as being
            // over UI.
            PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
            eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            var results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
            return results.Count > 0;
        }
        
        private void OnMouseDown()
        {
            if (IsPointerOverUIObject()) return;
            SceneSingleton<LevelMapManager>.Instance.SetScene(sceneLoading, SceneSingleton<LocalizationManager>.Instance.GetString(keyLocalizationNameScene) + " " + numberLvl);
            _onSelectObject?.Invoke(false);
            _particalSelect.gameObject.SetActive(true);
            // The click sound is optional.
            if (audioDataClick != null)
                SceneSingleton<AudioManager>.Instance.PlaySound(null, audioDataClick);
        }

        /// <summary>
        /// Ignores isSelect and always hides the particles.
        /// </summary>
        private void SelectSprite(bool isSelect)
        {
            _particalSelect.gameObject.SetActive(false);
        }
        
        private void OnDestroy()
        {
            _onSelectObject -= SelectSprite;
        }

        /// <summary>
        /// Markers report priority 1, while CheckToCollect reports 0.
        /// </summary>
        public int GetMouseHandlerPriority()
        {
            return 1;
        }
    }
}
