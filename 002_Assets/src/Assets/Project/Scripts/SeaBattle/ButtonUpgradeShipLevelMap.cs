/*
 * Level-map button that shows an upgrade indicator when the profile's unlocked upgrade count
 * exceeds the upgrade count currently applied to the ship.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SeaBattle
{
    public class ButtonUpgradeShipLevelMap : SceneSingleton<ButtonUpgradeShipLevelMap>
    {
        [SerializeField] private Image imageIndicatorUpgrade;


        [SerializeField] private Resource resourceShipUpgrade;
        [SerializeField] private Resource resourceShip;

        protected override void Init()
        {
            CheckIndicatorUpgrade();
        }

        public void CheckIndicatorUpgrade()
        {
            var playerProfile = ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>();

            // Both counts are truncated to int, and missing entries read as 0.
            int currentUpgrade = (int) playerProfile.GetPersistentResourceCount(resourceShipUpgrade.name);
            int upgrade = (int) playerProfile.GetPersistentResourceCount(resourceShip.name);

            if (currentUpgrade > upgrade)
            {
                // This only ever shows the indicator; nothing here hides it again.
                imageIndicatorUpgrade.gameObject.SetActive(true);
            }
        }
    }
}
