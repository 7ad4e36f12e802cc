/*
 * Bonus asset type that adds no data to the affected-object list it gets from LevelObjectBonus.
 */
using Belmera.Game.Bonuses;
using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses
{
    [CreateAssetMenu(menuName = "Belmera/Bonus/LevelObjectState", fileName = "LevelObjectState")]
    public class LevelObjectStates : LevelObjectBonus
    {
    }
}
