/*
 * Bonus asset that applies to matching level objects and carries a serialized modifier for
 * resource counts.
 */
using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses
{
    [CreateAssetMenu(menuName = "Belmera/Bonus/WorkResourcesBonus", fileName = "WorkResourcesBonus")]
    public class WorkResourcesBonus : LevelObjectBonus
    {
        [SerializeField] private float _resourceCountModifier;

        public float ResourceCountModifier => _resourceCountModifier;
    }
}
