/*
 * On reaching the lose state, stops all generators through the base class and does nothing more.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace SeaBattle
{
    public class LoseBattleShip : CheckStateToLevelObject
    {
        protected override void CompleteState()
        {
            base.CompleteState();
        }
    }
}
