/*
 * Speed bonus asset type that adds only an asset-creation menu entry to SpeedBonus.
 */
using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    [CreateAssetMenu(menuName = "Belmera/Bonus/Resource value producer speed bonus",
        fileName = "ResourceValueProducerSpeedBonus")]
    public class ResourceValueProducerSpeedBonus : SpeedBonus
    {
    }
}
