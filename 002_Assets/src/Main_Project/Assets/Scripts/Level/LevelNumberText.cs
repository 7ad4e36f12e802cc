/*
 * Fills the level label at Start with the localized prefix and the level number string from the
 * current level config, which must be a PiratesLevelConfig or the cast throws.
 */
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

namespace  Level
{
    public class LevelNumberText : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _prefix;
        [SerializeField] private TextMeshProUGUI _number;
        
        void Start()
        {
            _prefix.text =
                SceneSingleton<LocalizationManager>.Instance.GetString(((PiratesLevelConfig) SceneSingleton<Belmera.Game.Level.Level>.Instance
                    .LevelConfig).LevelPrefixKey);
            
            _number.text =
                ((PiratesLevelConfig) SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig).LevelNum;
        }
    }
}
