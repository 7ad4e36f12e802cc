/*
 * Runs once in Awake against the active profile. When resourceOpen has been collected, it reveals
 * the listed objects and deactivates its own GameObject. It also shows the UnlocedCollector_lvl
 * window once, when "Comics_5_Unloced" is in its intermediate range.
 */
using Profile;
using System.Collections.Generic;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace LevelMap
{
    /// <summary>
    /// Скрипт отвечающий за отключения лишних объектов на карте, которые ведут компаса
    /// </summary>
    public class CheckToCollect : MonoBehaviour, IOnLevelMouseHandler
    {
        [SerializeField] private Resource resourceOpen;
        [SerializeField] private List<GameObject> listGameObject;
        private void Awake()
        {
            var profileData = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();
            // A count of 1 or more reveals each listed object. Deactivating this GameObject does
            // not stop the rest of Awake.
            if (profileData.GetPersistentResourceCount(resourceOpen.name) >= 1)
            {
                for (int i = 0; i < listGameObject.Count; i++)
                {
                    listGameObject[i].SetActive(true);
                }
                gameObject.SetActive(false);
            }

            // ResourceUnloced_lvl moves the key from 0 to 1. Here a value of 1 or 2 is raised to
            // 100, so the window appears once and later runs skip it.
            if (profileData.GetPersistentResourceCount("Comics_5_Unloced") > 0 && profileData.GetPersistentResourceCount("Comics_5_Unloced") < 3)
            {
                profileData.SavePersistentResourceCount("Comics_5_Unloced", 100);
                FindObjectOfType<UnlocedCollector_lvl>().Show();
            }
        }
        public int GetMouseHandlerPriority()
        {
            return 0;
        }
    }
}
