/*
 * One entry in the walkthrough list: a Toggle bound to a level config, a persistent resource that
 * marks progress, and an image with hint buttons. Walkthrough calls InitializeWalkthrough on each
 * show. The entry labels itself from the config and leaves its toggle disabled unless there is
 * progress, and it may select itself. The static _isOpen_lvl is shared by all entries: once the
 * current level's entry selects itself, later unlocked entries no longer auto-select in the same
 * pass. CalculateWalkhrough shows or hides the image and fills the hint buttons from the localized
 * text.
 */
using System.Collections.Generic;
using Profile;
using Level;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Main
{
    public class Walkthrough_lvl : MonoBehaviour
    {
        [SerializeField]
        private Belmera.Game.Resources.Resource resource;

        [SerializeField]
        private Image imageWalkhrough;

        [SerializeField]
        private PiratesLevelConfig config;

        [SerializeField]
        [LocalizationKey]
        private string keyLocal;
        private TextMeshProUGUI _textlvl;

        private Toggle _toggle;

        public Toggle Toggle { get { return _toggle; } }
        public static bool _isOpen_lvl;

        public void InitializeWalkthrough(Walkthrough walkthrough)
        {
            // Only a key equal to string.Empty hides and skips the entry.
            if (keyLocal == string.Empty)
            {
                gameObject.SetActive(false);
                return;
            }

            // Components are looked up once and cached, because this runs on every show.
            if (_toggle == null)
            {
                _toggle = GetComponent<Toggle>();
            }
            
            if (_textlvl == null)
            {
                _textlvl = GetComponentInChildren<TextMeshProUGUI>();
            }

            // The label is the localized prefix and level number joined by a space, so "Level" and
            // "3" give "Level 3".
            _textlvl.text = LocalizationManager.Instance.GetString(config.LevelPrefixKey) + " " + LocalizationManager.Instance.GetString(config.LevelNum);

            // Starts disabled; stored progress, or a selection through CalculateWalkhrough,
            // enables it again.
            _toggle.interactable = false;

            System.Action calculateToggle = () =>
            {
                walkthrough.CalculateToggle(this);
            };

            // Entries without a resource keep a disabled toggle and are never auto-selected.
            if (resource != null)
            {
                float countResource = ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>().GetPersistentResourceCount(resource.name);

                // The entry whose resource is named Resource_Level_1 is always selected, whatever
                // progress is stored, and stops here.
                if (resource.name == "Resource_Level_1")
                {
                    _toggle.isOn = true;
                    calculateToggle();
                    return;
                }

                Belmera.Game.Level.Level level = Belmera.Game.Level.Level.Instance;
                PiratesLevelConfig piratesLevelConfig = null;

                if (level != null)
                {
                    piratesLevelConfig = level.LevelConfig as PiratesLevelConfig;
                }

                // A positive stored count unlocks the toggle. While no entry holds the flag, the
                // callback runs before isOn is set, so CalculateToggle sees the toggle's previous
                // state.
                if (countResource > 0)
                {
                    _toggle.interactable = true;

                    if (!_isOpen_lvl)
                    {
                        calculateToggle();
                        _toggle.isOn = true;
                    }
                }

                // With no level instance, or a config that is not a PiratesLevelConfig, no
                // current-level selection happens.
                if (piratesLevelConfig == null)
                {
                    return;
                }

                // The entry for the level in progress selects itself and sets the shared flag,
                // which stops auto-selection for entries initialized after it.
                if (piratesLevelConfig == config)
                {
                    _toggle.isOn = true;
                    calculateToggle();
                    _isOpen_lvl = true;
                }
            }
        }

        public string GetName()
        {
            return _textlvl.text;
        }

        /// <summary>
        /// Entries without an image ignore the call completely, so their toggle is left unchanged.
        /// </summary>
        public void CalculateWalkhrough(bool isOn)
        {
            if (imageWalkhrough == null)
            {
                return;
            }
            _toggle.isOn = isOn;

            // Selecting can enable a toggle, but deselecting never disables one.
            if (!_toggle.interactable)
            {
                _toggle.interactable = isOn;
            }

            imageWalkhrough.gameObject.SetActive(isOn);
            // The image is recentred every time it is shown or hidden.
            imageWalkhrough.GetComponent<RectTransform>().localPosition = Vector3.zero;

            if (isOn)
            {
                List<GameObject> gameObjects = imageWalkhrough.GetComponent<Walkthrough_MoveImage>().GetListGameObject();
                // The localized text is split on the literal two characters backslash and n. Group
                // i of the image's object list gives hint i to all of its ButtonWalkthrough
                // children.
                var tooltipTexts = LocalizationManager.Instance.GetString(keyLocal).Split(new[] { "\\n" }, System.StringSplitOptions.None);

                for (int i = 0; i < gameObjects.Count; i++)
                {
                    ButtonWalkthrough[] buttonWalkthroughs = gameObjects[i].GetComponentsInChildren<ButtonWalkthrough>();
                    foreach (ButtonWalkthrough item in buttonWalkthroughs)
                    {
                        item.KeyLocalization = tooltipTexts[i];
                    }
                }
            }
        }
    }
}
