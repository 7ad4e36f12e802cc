/*
 * Level asset holding starting resource values and restricted tasks, while subclasses supply
 * resource limiting, cheat resource names and condition lists. Start and Stop touch only the win
 * and loose conditions, win first; Dialogs and Tutorials are not started or stopped here.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Belmera.Game.Level
{
	public abstract class LevelConfig : ScriptableObject
	{
		[SerializeField] private List<LimitedResourceValue> _onLevelResources;
		[SerializeField] private List<Task> _restrictedTasks;

		public List<LimitedResourceValue> OnLevelResources => _onLevelResources;
		public List<Task> RestrictedTasks => _restrictedTasks;
		public abstract bool ResourcesAreLimited { get; }
		public abstract IEnumerable<string> CheatResourcesNames { get; }
		public abstract IEnumerable<LevelCondition> WinConditions { get; }
		public abstract IEnumerable<LevelCondition> LooseConditions { get; }
		public abstract IEnumerable<LevelCondition> Dialogs { get; }
		public abstract IEnumerable<LevelCondition> Tutorials { get; }

		public void Start()
		{
			foreach (LevelCondition condition in WinConditions.Concat(LooseConditions))
			{
				condition.StartListen();
			}
		}

		public void Stop()
		{
			foreach (LevelCondition condition in WinConditions.Concat(LooseConditions))
			{
				condition.StopListen();
			}
		}
	}
}
