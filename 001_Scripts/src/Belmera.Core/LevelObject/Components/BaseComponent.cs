/*
 * Switches a level-object component between configured inner states as its LevelObject changes
 * state. While enabled, it listens for LevelObjectEvent, and a StateChanged event about its own
 * object runs CheckState. CheckState picks the first configured state whose name list contains the
 * object's new state. Entering a state calls the subclass's ActivateCurrentState at once and
 * OnActivationComplete at the end of the frame; leaving a state calls DeactivateCurrentState.
 * Active is true exactly while CurrentState is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.Serialization;

namespace Belmera.Game.LevelObject.Components
{
	[RequireComponent(typeof(LevelObject))]
	public abstract class BaseComponent<TComponentState, TComponentStateType> : MonoBehaviour, IBaseComponent
		where TComponentState : BaseComponentState<TComponentStateType>
		where TComponentStateType : struct, IConvertible
	{
		/// <summary>
		/// List order matters: both CheckState and GetInnerStateForLevelObjectState take the first
		/// state whose list contains the name.
		/// </summary>
		[SerializeField] 
		private List<TComponentState> _componentStates;

		public bool Active { get; private set; }
		protected TComponentState CurrentState { get; private set; }
		protected List<TComponentState> ComponentStates => _componentStates;
		public LevelObject LevelObject { get; private set; }

		protected virtual void Awake()
		{
			// RequireComponent makes Unity add a LevelObject alongside this component, and event
			// handlers compare incoming targets against this cached reference.
			LevelObject = GetComponent<LevelObject>();
		}

		/// <summary>
		/// Returns the first configured state that covers the given level-object state name, or
		/// null when none does; it does not change CurrentState.
		/// </summary>
		protected TComponentState GetInnerStateForLevelObjectState(string levelObjectStateName)
		{
			foreach (TComponentState state in ComponentStates)
			{
				if (state.IsLevelObjectStateAffected(levelObjectStateName))
				{
					return state;
				}
			}
			return default(TComponentState);
		}

		private void OnEnable()
		{
			EventManager.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectStateChanged);
		}

		private void OnDisable()
		{
			// Deactivates only when a state is current, so DeactivateCurrentState is never called
			// with no state.
			if (Active)
			{
				Deactivate();
			}
			EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectStateChanged);
		}

		private void OnLevelObjectStateChanged(LevelObjectEvent baseEvent)
		{
			// Ignores events about other objects and other subtypes such as Enabled, Disabled or
			// AnimationEnd.
			if (baseEvent.Target == null || baseEvent.Target != LevelObject || baseEvent.EventSubtype != LevelObjectEventType.StateChanged)
			{
				return;
			}
			CheckState(baseEvent.Target.CurrentStateName);
		}

		/// <summary>
		/// Example: states A ("Idle","Work") and B ("Broken") with A current. "Work" returns early,
		/// "Broken" deactivates A and activates B while Active stays true, and "Gone" matches
		/// nothing and runs Deactivate.
		/// </summary>
		protected void CheckState(string levelObjectStateName)
		{
			foreach (TComponentState state in ComponentStates)
			{
				if (state.IsLevelObjectStateAffected(levelObjectStateName))
				{
					if (CurrentState == state)
					{
						return;
					}
					// When switching between two matching states, the old one is torn down first,
					// so the subclass never has two states applied at once.
					if (CurrentState != null)
					{
						DeactivateCurrentState();
					}
					else
					{
						// Active is set only on the first activation from no state; switches leave
						// it true.
						Active = true;
					}
					Activate(state);
					return;
				}
			}
			// No match while already inactive needs no work.
			if (!Active)
			{
				return;
			}
			Deactivate();
		}

		private void Activate(TComponentState newState)
		{
			CurrentState = newState;
			ActivateCurrentState();
			// OnActivationComplete runs only after the end of the frame, after
			// ActivateCurrentState has returned.
			StartCoroutine(DelayedActivation());
		}

		public IEnumerator DelayedActivation()
		{
			yield return new WaitForEndOfFrame();
			OnActivationComplete();
		}

		private void Deactivate()
		{
			DeactivateCurrentState();
			Active = false;
			// default for this class type is null, which restores the "no current state" condition
			// CheckState tests.
			CurrentState = default(TComponentState);
		}

		protected abstract void ActivateCurrentState();
		protected abstract void OnActivationComplete();
		protected abstract void DeactivateCurrentState();
	}

	[Serializable]
	public abstract class BaseComponentState<TComponentStateType>
		where TComponentStateType : struct, IConvertible
	{
		[SerializeField, StatesListSelector]
		private LevelObjectStatesList _levelObjectStatesList;
		[SerializeField]
		[FormerlySerializedAs("_workStateType")]
		[FormerlySerializedAs("_waypointsUnblockType")]
		[FormerlySerializedAs("_runnerStateType")]
		[FormerlySerializedAs("_passengerStateType")]
		private TComponentStateType _stateType;

		public TComponentStateType StateType => _stateType;

		public bool IsLevelObjectStateAffected(string stateName) => _levelObjectStatesList.Contains(stateName);
	}
}
