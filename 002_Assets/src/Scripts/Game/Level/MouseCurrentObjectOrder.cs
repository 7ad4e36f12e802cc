/*
 * Gives mouse hits a fixed priority; above zero, as by default, ToMoveCamera won't drag on it.
 */
using UnityEngine;

namespace Belmera.Game.Level
{
    public class MouseCurrentObjectOrder : MonoBehaviour, IOnLevelMouseHandler
    {
        [SerializeField]
        int countCurrentObjectOrder = 1;

        public int GetMouseHandlerPriority()
        {
            return countCurrentObjectOrder;
        }
    }
}
