/*
 * Shows and hides the ship-upgrade button by activating or deactivating its own game object;
 * ShipUpgradeManager makes both calls.
 */
using UnityEngine;

namespace SeaBattle
{
    public class ShipUpgradeButton : MonoBehaviour
    {
        public void SetPointButton(Transform pointWorld)
        {
            gameObject.SetActive(true);
        }

        public void ClosedButtonUpgrade()
        {
            gameObject.SetActive(false);
        }
    }
}
