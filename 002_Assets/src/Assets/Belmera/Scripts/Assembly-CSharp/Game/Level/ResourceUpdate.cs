/*
 * Shows a persistent resource count from the active profile as text. The count is read once in
 * Start and not refreshed afterwards.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

namespace LevelMap
{
    /// <summary>
    /// Класс отвечающий за отображение количества ресурса
    /// </summary>
    public class ResourceUpdate : MonoBehaviour
    {
        [SerializeField] private Resource resourcePersisten;
        [SerializeField] private TextMeshProUGUI textMeshPro;
        private PiratesPlayerProfile _profile;


        private void Start()
        {
            _profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();
            UpdateText(_profile.GetPersistentResourceCount(resourcePersisten.name));
        }

        private void UpdateText(float count)
        {
            // "f0" rounds to a whole number, so 12.6 shows as "13".
            textMeshPro.text = count.ToString("f0");
        }
    }
}
