/*
 * Bonus that freezes changes of the listed level resources, in the way chosen by its freeze type.
 */
using System.Collections.Generic;
using Belmera.Game.Resources;
using UnityEngine;

namespace Belmera.Game.Bonuses
{
	[CreateAssetMenu(menuName = "Belmera/Bonus/Level resource freeze bonus", fileName = "LevelResourceFreezeBonus")]
	public class LevelResourceFreezeBonus : Bonus
	{
		[SerializeField] private LevelResourceFreezeBonusType _freezeBonusType;
		[SerializeField] private List<Resource> _resources;

		public LevelResourceFreezeBonusType FreezeBonusType => _freezeBonusType;

		/// <summary>
		/// Membership is tested with the list's equality check; an empty list affects no resource.
		/// </summary>
		public bool IsResourceAffected(Resource resource)
		{
			return _resources.Contains(resource);
		}
	}
}
