/*
 * Speed bonus asset type that adds only its own asset menu entry.
 */
using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    [CreateAssetMenu(menuName = "Belmera/Bonus/Runner speed bonus", fileName = "RunnerSpeedBonus")]
    public class RunnerSpeedBonus : SpeedBonus
    {
    }
}
