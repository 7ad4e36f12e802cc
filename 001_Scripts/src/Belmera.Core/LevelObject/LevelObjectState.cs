/*
 * Describes one named state of a LevelObject: the animator state to play, whether playback starts
 * at a random time, the tasks it offers and the triggered transitions out of it. Setting Active
 * starts or stops all of its transitions' trigger handling together.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Triggers;
using Belmera.Game.TaskManagement;
using UnityEngine;
using UnityEngine.Serialization;

namespace Belmera.Game.LevelObject
{
	[Serializable]
	public class LevelObjectState
	{
		[SerializeField] private string _name;
		[SerializeField] private string _animatorStateName;
		[SerializeField] private bool _randomizeAnimatorStartTime;
		[SerializeField]
		private List<TriggeredStateTransition> _stateTransitions;
		[SerializeField]
		private List<Task> _tasks;

		public string Name => _name;
		public string AnimatorStateName => _animatorStateName;
		public bool RandomizeAnimatorStartTime => _randomizeAnimatorStartTime;
		public List<Task> Tasks => _tasks;
		public List<TriggeredStateTransition> StateTransitions => _stateTransitions;
		/// <summary>
		/// Write-only; it forwards the value to each transition and keeps nothing itself.
		/// </summary>
		public bool Active
		{
			set
			{
				foreach (TriggeredStateTransition stateTransition in _stateTransitions)
				{
					stateTransition.Active = value;
				}
			}
		}
	}
}
