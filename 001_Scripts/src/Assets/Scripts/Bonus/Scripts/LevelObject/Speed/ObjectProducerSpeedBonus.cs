/*
 * Speed bonus asset type that adds only an asset-creation menu entry to SpeedBonus.
 */
using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    [CreateAssetMenu(menuName = "Belmera/Bonus/Object producer speed bonus",
        fileName = "ObjectProducerSpeedBonus")]
    public class ObjectProducerSpeedBonus : SpeedBonus
    {
    }
}
