/*
 * Base for speed bonuses: a level-object bonus that carries one serialized speed modifier, set per
 * asset and read through SpeedModifier.
 */
using Belmera.Game.Bonuses.LevelObjectBonuses;
using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    public abstract class SpeedBonus : LevelObjectBonus
    {
        [SerializeField] private float _speedModifier;

        public float SpeedModifier => _speedModifier;
    }
}
