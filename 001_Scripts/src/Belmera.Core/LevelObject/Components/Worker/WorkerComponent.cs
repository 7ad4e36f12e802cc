/*
 * While one of its configured states is current, a worker registers with the scene TaskManager and
 * adds one to the level's count of that state's resource. It also listens for bonus and runner
 * events, and deactivation reverses these steps. Work arrives through StartTask, and CompleteTask
 * or CancelTask clears it; each dispatches a WorkerComponentEvent. The speed multiplier is
 * recomputed from every WorkerSpeedBonus affecting this object and written to the Animator. When
 * the runner on the same object finishes a run in its Task state, this is reported as TaskStarted.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.Common;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Common.AnimationBehaviours;
using Belmera.Utils.Singleton;
using UnityEngine;
using Belmera.Utils.Cache;
using System.Collections;

namespace Belmera.Game.LevelObject.Components.Worker
{
	[DisallowMultipleComponent]
	public class WorkerComponent : BaseComponent<WorkerComponentState, WorkerComponentStateType>
	{
		[SerializeField, AnimatorParameterSelector]
		private string _animatorSpeedBonusParameter;
		/// <summary>
		/// Product of the SpeedModifier of every applicable bonus; 1 when none apply.
		/// </summary>
		private float _resultSpeedBonus;
		/// <summary>
		/// Waypoint data handed in with the current task; ClearTask leaves it in place until the
		/// next StartTask replaces it.
		/// </summary>
		private IReadOnlyDictionary<int, float[]> _taskWaypoint;

		/// <summary>
		/// Null when the object has no RunnerComponent; then IsFree skips the backpack check and
		/// AddResourceValuesToBackpack does nothing.
		/// </summary>
		private RunnerComponent _runnerComponent;

		/// <summary>
		/// Reads CurrentState, so it is meaningful only while a state is current.
		/// </summary>
		public Resource WorkerResource => CurrentState.Resource;
		public IReadOnlyDictionary<int, float[]> TaskWaypoint => _taskWaypoint;
		public TaskInQueue CurrentTask { get; private set; }
		public float ResultSpeedBonus => _resultSpeedBonus;

		protected override void Awake()
		{
			base.Awake();
			_runnerComponent = GetComponent<RunnerComponent>();
		}

		protected override void ActivateCurrentState()
		{
			SceneSingleton<TaskManager>.Instance.AddWorker(this);
			// The +1 here is paired with the -1 in DeactivateCurrentState for the same resource.
			SceneSingleton<Level.Level>.Instance.ModifyResourceCount(CurrentState.Resource, 1, false);

			EventManager.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
			EventManager.Instance.AddEventListener<RunnerComponentEvent>(OnRunnerEvent);

			// Computed at activation so that bonuses that already exist count, not only ones
			// announced later.
			RefreshResultSpeedBonus();
		}

		protected override void OnActivationComplete()
		{
		}

		protected override void DeactivateCurrentState()
		{
			EventManager.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
			EventManager.Instance?.RemoveEventListener<RunnerComponentEvent>(OnRunnerEvent);

			// CurrentState is still set here because the base class clears it only after calling
			// this method, so the same resource is decremented.
			SceneSingleton<Level.Level>.Instance?.ModifyResourceCount(CurrentState.Resource, -1, false);

			SceneSingleton<TaskManager>.Instance?.RemoveWorker(this);
		}

		/// <summary>
		/// Free means a state is current, its type is Active, no task is assigned, and the runner's
		/// backpack is empty or there is no runner.
		/// </summary>
		public bool IsFree()
		{
			if (CurrentState == null || CurrentTask != null)
			{
				return false;
			}
			if ((_runnerComponent != null && !_runnerComponent.BackpackIsEmpty) || CurrentState.StateType != WorkerComponentStateType.Active)
			{
				return false;
			}
			return true;
		}

		public void StartTask(TaskInQueue newTask, IReadOnlyDictionary<int, float[]> taskWaypoint)
		{
			// A second StartTask while busy is ignored, so the earlier task and waypoints stay.
			if (CurrentTask != null)
			{
				return;
			}
			CurrentTask = newTask;
			_taskWaypoint = taskWaypoint;
			EventManager.Instance.DispatchEvent(new WorkerComponentEvent(WorkerComponentEventType.TaskRecieved, this));
		}

		public void CompleteTask()
		{
			if (CurrentTask == null)
			{
				return;
			}
			// Dispatched before ClearTask, so listeners can still read CurrentTask.
			EventManager.Instance?.DispatchEvent(new WorkerComponentEvent(WorkerComponentEventType.TaskComplete, this));
			ClearTask();
		}

		public void CancelTask()
		{
			if (CurrentTask == null)
			{
				return;
			}
			EventManager.Instance?.DispatchEvent(new WorkerComponentEvent(WorkerComponentEventType.TaskCancelled, this));
			ClearTask();
		}

		public void AddResourceValuesToBackpack(IEnumerable<ResourceValue> resourceValues)
		{
			_runnerComponent?.AddToBackpack(resourceValues);
		}

		private void ClearTask()
		{
			CurrentTask = null;
		}

		private void OnBonusEvent(BonusEvent bonusEvent)
		{
			// Only WorkerSpeedBonus targets that affect this object trigger a full recompute; all
			// other bonus events are ignored.
			if (!(bonusEvent.Target is WorkerSpeedBonus speedBonus))
			{
				return;
			}
			if (speedBonus == null || !speedBonus.IsLevelObjectAffected(LevelObject))
			{
				return;
			}
			RefreshResultSpeedBonus();
		}

		private void RefreshResultSpeedBonus()
		{
			// Reset and multiply, for example bonuses of 1.5 and 2 give 3. Without a Level
			// instance, the value stays 1 and the Animator is not touched.
			_resultSpeedBonus = 1;
			if (SceneSingleton<Level.Level>.Instance == null)
			{
				return;
			}
			foreach (WorkerSpeedBonus speedBonus in SceneSingleton<Level.Level>.Instance.GetBonuses<WorkerSpeedBonus>())
			{
				if (speedBonus.IsLevelObjectAffected(LevelObject))
				{
					_resultSpeedBonus *= speedBonus.SpeedModifier;
				}
			}
			if (!String.IsNullOrEmpty(_animatorSpeedBonusParameter))
			{
				// Writes the multiplier to the Animator on the LevelObject's GameObject, using the
				// cached hash of the configured parameter name.
				LevelObject.GetComponent<Animator>().SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorSpeedBonusParameter), _resultSpeedBonus);
			}
		}

		private void OnRunnerEvent(RunnerComponentEvent runnerComponentEvent)
		{
			// Reacts only to CompleteRunning from the runner on this same object while a worker
			// state is active.
			if (!Active || runnerComponentEvent.Target.LevelObject != LevelObject || runnerComponentEvent.EventSubtype != RunnerComponentEventType.CompleteRunning)
			{
				return;
			}

			if (runnerComponentEvent.Target.CurrentStateType == RunnerStateType.Task)
			{
				EventManager.Instance.DispatchEvent(new WorkerComponentEvent(WorkerComponentEventType.TaskStarted, this));
			}
		}
	}
}
