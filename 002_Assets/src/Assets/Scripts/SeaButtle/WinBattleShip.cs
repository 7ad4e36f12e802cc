/*
 * On reaching the win state, stops all generators through the base class. It then plays the win
 * particles, sets the win panel's resources and runs the achievement check on each BattleShipMeta.
 */
using Achieves;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace SeaBattle
{

    public class WinBattleShip : CheckStateToLevelObject
    {
        protected override void CompleteState()
        {
            base.CompleteState();

            SceneSingleton<ParticalWin>.Instance.Partical();
            
            FindObjectOfType<WinPanel_SeaBattle>().SetResource();

            var achieves = FindObjectsOfType<BattleShipMeta>();

            foreach (var item in achieves)
            {
                item.CheckAchieves();
            }
        }
    }
}
