/*
 * Offers ship upgrades one level at a time per scene. The profile holds a global count of unlocked
 * upgrades and, keyed by resource name plus scene name, the level already applied in this scene.
 * While the applied level is below the unlocked count, the button is shown, and UpgradeShip
 * records and applies the next level.
 */
using System.Collections.Generic;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SeaBattle
{
    public class ShipUpgradeManager:SceneSingleton<ShipUpgradeManager>
    {
        [SerializeField] private List<Transform> listPointSpawnButton;
        [SerializeField] private ShipUpgradeButton shipUpgradeButton;
        [SerializeField] private Resource resourceShipUpgrade;
        [SerializeField] private Resource resourceShip;

        private int _indexUpgrade;
        /// <summary>
        /// After GetIndexUpgrade runs, this is one above the stored per-scene level, which is the
        /// level the button will apply.
        /// </summary>
        private int _currentUpgrade;
        protected override void Init()
        {
            var playerProfile = ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>();

            _currentUpgrade = (int)playerProfile.GetPersistentResourceCount(resourceShipUpgrade.name+SceneManager.GetActiveScene().name);
            _indexUpgrade = (int) playerProfile.GetPersistentResourceCount(resourceShipUpgrade.name);
            
            if (_currentUpgrade < _indexUpgrade )
            {
                shipUpgradeButton.SetPointButton(listPointSpawnButton[GetIndexUpgrade()]);
            }
        }

        public void UpgradeShip()
        {
            var playerProfile = ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>();
            // Example: per-scene 2 and unlocked 4. Init raised this to 3, so 3 is saved and
            // applied; then 3 < 4 raises it to 4 and keeps the button. The next call saves 4 and,
            // since 4 is not below 4, closes the button.
            playerProfile.SavePersistentResourceCount(resourceShip.name, _currentUpgrade);

            playerProfile.SavePersistentResourceCount(resourceShipUpgrade.name+SceneManager.GetActiveScene().name, _currentUpgrade);

            ShipUpgrade.Instance.SetUpgrade();
            
            
            _currentUpgrade =(int) playerProfile.GetPersistentResourceCount(resourceShipUpgrade.name+SceneManager.GetActiveScene().name);
            _indexUpgrade = (int) playerProfile.GetPersistentResourceCount(resourceShipUpgrade.name);
            
            if (_currentUpgrade< _indexUpgrade)
            {
                shipUpgradeButton.SetPointButton(listPointSpawnButton[GetIndexUpgrade()]);
                return;
            }
            shipUpgradeButton.ClosedButtonUpgrade();
        }

        /// <summary>
        /// Side effect: increments _currentUpgrade before clamping it to 0..10; an index of 10
        /// needs listPointSpawnButton to hold 11 entries.
        /// </summary>
        private int GetIndexUpgrade()
        {
            _currentUpgrade++;
            return Mathf.Clamp(_currentUpgrade, 0,10);
        }
    }
}
