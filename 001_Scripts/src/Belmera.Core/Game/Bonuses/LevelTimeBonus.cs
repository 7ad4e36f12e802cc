/*
 * Bonus asset carrying an amount of extra level time.
 */
using UnityEngine;

namespace Belmera.Game.Bonuses
{
	[CreateAssetMenu(menuName = "Belmera/Bonus/Level time bonus", fileName = "LevelTimeBonus")]
	public class LevelTimeBonus : Bonus
	{
		[SerializeField] private float _bonusTime;

		public float BonusTime => _bonusTime;
	}
}
