/*
 * Component listing extra task costs for its object, exposed as the serialized list itself.
 */
using System.Collections.Generic;
using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.TaskCostModifier
{
	public class TaskCostModifierComponent : MonoBehaviour
	{
		[SerializeField] private List<TaskCost> _additionalTaskCosts;

		public List<TaskCost> AdditionalTaskCosts => _additionalTaskCosts;
	}
}
