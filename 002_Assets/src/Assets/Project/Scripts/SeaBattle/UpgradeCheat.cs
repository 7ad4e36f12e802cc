/*
 * Debug button that unlocks one more ship upgrade. Start deactivates it unless PirateCheat.txt
 * exists in the streaming assets folder. Each click raises the unlocked count, capped at 10, then
 * calls ShipUpgradeManager.UpgradeShip.
 */
using System.IO;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace SeaBattle
{
    public class UpgradeCheat : MonoBehaviour
    {
        [SerializeField] private Resource resourceShipUpgrade;

        private Button _buttonUpgrade;
        void Start()
        {
            if (!File.Exists(Path.Combine(Application.streamingAssetsPath, "PirateCheat.txt")))
            {
                gameObject.SetActive(false);
            }

            _buttonUpgrade = GetComponent<Button>();

            _buttonUpgrade.onClick.AddListener(CheatUpgrade);
        }
        private void CheatUpgrade()
        {
            var playerProfile = ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>();

            var upgrade = Mathf.Clamp(( int ) playerProfile.GetPersistentResourceCount(resourceShipUpgrade.name)+1,0,10);
            playerProfile.SavePersistentResourceCount(resourceShipUpgrade.name, upgrade);

            // If the upgrade button was closed, UpgradeShip first re-saves the current level, then
            // reopens the button for the newly unlocked level.
            ShipUpgradeManager.Instance.UpgradeShip();
        }
    }
}
