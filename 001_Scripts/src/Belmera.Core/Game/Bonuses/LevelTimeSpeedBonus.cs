/*
 * Bonus asset carrying a level time speed multiplier, defaulting to 1.
 */
using UnityEngine;

namespace Belmera.Game.Bonuses
{
	[CreateAssetMenu(menuName = "Belmera/Bonus/Level time speed bonus", fileName = "LevelTimeSpeedBonus")]
	public class LevelTimeSpeedBonus : Bonus
	{
		[SerializeField] private float _speedModifier = 1f;

		public float SpeedModifier => _speedModifier;
	}
}
