/*
 * Bonus that multiplies the cost of the listed tasks by its cost modifier, which defaults to 1.
 */
using System.Collections.Generic;
using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Belmera.Game.Bonuses
{
	[CreateAssetMenu(menuName = "Belmera/Bonus/Task cost reduce bonus", fileName = "TaskCostReduceBonus")]
	public class TaskCostReduceBonus : Bonus
	{
		[SerializeField] private float _costModifier = 1f;
		[SerializeField] private List<Task> _tasks;

		public float CostModifier => _costModifier;

		/// <summary>
		/// Membership is tested with the list's equality check; an empty list affects no task.
		/// </summary>
		public bool IsTaskAffected(Task task)
		{
			return _tasks.Contains(task);
		}
	}
}
