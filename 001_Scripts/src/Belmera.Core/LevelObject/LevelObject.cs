/*
 * Runs a named state machine on a scene object, where each LevelObjectState owns triggered
 * transitions that are armed when it becomes current. On enable it waits until the end of the
 * frame, then subscribes to TriggeredStateTransitionEvent, resolves the state named in
 * _currentStateName, plays its animator state and announces Enabled. When a transition of the
 * current state completes, the object does one of three things. It moves to the target state, is
 * replaced by a new instance of another prefab, or is destroyed when the target name is empty.
 * State changes and lifecycle steps are broadcast as LevelObjectEvent for components and triggers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
	[DisallowMultipleComponent]
	public class LevelObject : MonoBehaviour, IOnLevelMouseHandler
	{
		/// <summary>
		/// Returned by GetMouseHandlerPriority.
		/// </summary>
		[SerializeField] private int countPriority = 1;
		[SerializeField, CoreTag] private TagCollection _tagCollection;
		/// <summary>
		/// Name of the state to enter. Setting it through CurrentStateName applies it at once,
		/// while a spawned replacement gets this field written directly and applies it in its own
		/// DelayedEnable.
		/// </summary>
		[SerializeField, StatesListSelector] private string _currentStateName;
		[SerializeField] private List<LevelObjectState> _states;
		/// <summary>
		/// Last animator state played; RefreshState skips replaying when the new state uses the
		/// same animator state name.
		/// </summary>
		private string _animatorStateName;
		private Coroutine _delayedEnableCoroutine;
		private List<Animator> _animators;
		private Collider2D _collider2D;

		public List<LevelObjectState> States => _states;
		public TagCollection TagCollection => _tagCollection;


		public string CurrentStateName
		{
			get => _currentStateName;
			set
			{
				_currentStateName = value;
				RefreshState();
			}
		}
		public LevelObjectState CurrentState { get; private set; }

		private void Awake()
		{
			// Collected once, children included; all of them are rebound on disable and played on
			// each state refresh.
			_animators = GetComponentsInChildren<Animator>().ToList();
			foreach (LevelObjectState state in _states)
			{
				foreach (TriggeredStateTransition stateTransition in state.StateTransitions)
				{
					// Handlers are built once per transition here, with this object as the owner
					// for TriggerOwner triggers.
					stateTransition.SetupTriggerHandler(this);
				}
			}
			_collider2D = GetComponent<Collider2D>();
		}

		private void OnEnable()
		{
			// Kept so OnDisable can stop the coroutine if the object is disabled before the end of
			// the frame.
			_delayedEnableCoroutine = StartCoroutine(DelayedEnable());
		}

		private void OnDisable()
		{
			foreach (Animator animator in _animators)
			{
				// Rebind resets each Animator, and _animatorStateName is left unchanged.
				animator.Rebind();
			}
			if (_delayedEnableCoroutine != null)
			{
				StopCoroutine(_delayedEnableCoroutine);
			}
			EventManager.Instance?.RemoveEventListener<TriggeredStateTransitionEvent>(OnTriggeredStateTransitionEvent);
			// LevelObjectStateTriggerHandler treats Disabled like StateChanged when checking
			// whether this object is still in its listed states.
			EventManager.Instance?.DispatchEvent(new LevelObjectEvent(LevelObjectEventType.Disabled, this));
		}

		public int GetMouseHandlerPriority() => countPriority;

		/// <summary>
		/// Finds the target state a task leads to. A state with exactly one transition returns that
		/// transition's target whatever the task. Otherwise the task defaults to the state's first
		/// task, and the first TaskTriggerHandler containing it decides, with null when none does.
		/// TransitionDescription picks a random description, so transitions with several
		/// descriptions can give different answers per call.
		/// </summary>
		public string GetStateNameAfterTask(string stateNameWithTask = null, Task task = null)
		{
			LevelObjectState stateWithTask = null;
			if (stateNameWithTask != null)
			{
				foreach (LevelObjectState state in _states)
				{
					if (state.Name == stateNameWithTask)
					{
						stateWithTask = state;
						break;
					}
				}
			}
			else
			{
				// With no name given, the current state is used.
				stateWithTask = CurrentState;
			}
			if (stateWithTask.StateTransitions.Count == 1)
			{
				return stateWithTask.StateTransitions[0].TransitionDescription.TargetStateName;
			}
			if (task == null)
			{
				task = stateWithTask.Tasks[0];
			}
			foreach (TriggeredStateTransition stateTransition in stateWithTask.StateTransitions)
			{
				if (stateTransition.TriggerHandler is TaskTriggerHandler taskTrigger)
				{
					if (taskTrigger.ContainsTask(task))
					{
						return stateTransition.TransitionDescription.TargetStateName;
					}
				}
			}
			return null;
		}

		public void AnimationEnd()
		{
			EventManager.Instance.DispatchEvent(new LevelObjectEvent(LevelObjectEventType.AnimationEnd, this));
		}

		/// <summary>
		/// Only the 2D collider is toggled; the GameObject and its components stay enabled.
		/// </summary>
		public void CalculateEnable(bool isEnable)
		{
			if (_collider2D != null)
			{
				_collider2D.enabled = isEnable;
			}
		}

		private void OnTriggeredStateTransitionEvent(TriggeredStateTransitionEvent baseEvent)
		{
			// Ignores events that arrive before the first RefreshState or after a transition has
			// cleared the state.
			if (CurrentState == null)
			{
				return;
			}
			TriggeredStateTransition stateTransition = baseEvent.Target;
			// Every enabled LevelObject receives this event, so only transitions belonging to the
			// current state are acted on.
			if (!CurrentState.StateTransitions.Contains(stateTransition))
			{
				return;
			}
			PerformTransition(stateTransition.TransitionDescription);
		}

		private IEnumerator DelayedEnable()
		{
			yield return new WaitForEndOfFrame();

			EventManager.Instance.AddEventListener<TriggeredStateTransitionEvent>(OnTriggeredStateTransitionEvent);
			RefreshState();
			EventManager.Instance.DispatchEvent(new LevelObjectEvent(LevelObjectEventType.Enabled, this));
		}

		private void RefreshState()
		{
			// Computed before the lookup, so refreshing an already current state does not announce
			// StateChanged again.
			bool stateChanged = CurrentState == null || CurrentState.Name != _currentStateName;
			foreach (LevelObjectState state in _states)
			{
				if (state.Name == _currentStateName)
				{
					CurrentState = state;
					break;
				}
			}
			if (CurrentState == null)
			{
				Debug.LogError($"Missing State: {name}");
				return;
			}
			CurrentState.Active = true;
			// Example: moving between two states that share the animator state "Idle" does not
			// restart the animation.
			if (_animators.Count > 0 && _animatorStateName != CurrentState.AnimatorStateName)
			{
				_animatorStateName = CurrentState.AnimatorStateName;
				int hash = Animator.StringToHash(_animatorStateName);
				// Checks only the first Animator's layer 0 for the state, then plays it on every
				// layer of every Animator.
				if (_animators[0].HasState(0, hash))
				{
					foreach (Animator animator in _animators)
					{
						for (int i = 0; i < animator.layerCount; i++)
						{
							// A random normalized start between 0 and 1 keeps copies of the same
							// object out of step when RandomizeAnimatorStartTime is set.
							animator.Play(hash, i, CurrentState.RandomizeAnimatorStartTime ? UnityEngine.Random.Range(0f, 1f) : 0f);
						}
					}
				}
			}
			if (stateChanged)
			{
				EventManager.Instance.DispatchEvent(new LevelObjectEvent(LevelObjectEventType.StateChanged, this));
			}
		}

		private void PerformTransition(StateTransitionDescription transition)
		{
			// An empty target name removes the object instead of changing state.
			if (string.IsNullOrEmpty(transition.TargetStateName))
			{
				_currentStateName = null;
				CurrentState = null;
				_animatorStateName = null;
				Destroy(gameObject);
				return;
			}
			// The offset is applied before spawning, so a replacement appears at the shifted
			// position.
			transform.position += transition.TransformOffset;
			if (transition.TargetLevelObject != null)
			{
				GameObject go = Instantiate(transition.TargetLevelObject);
				go.transform.parent = transform.parent;
				go.transform.position = transform.position;
				// Instantiate has already run the copy's OnEnable, whose coroutine waits until the
				// end of the frame, so this name is in place when the copy resolves its state.
				go.GetComponent<LevelObject>()._currentStateName = transition.TargetStateName;

				// Clears state so this object holds no current state for the rest of the frame
				// before Destroy takes effect.
				_currentStateName = null;
				CurrentState = null;
				_animatorStateName = null;
				Destroy(gameObject);
				return;
			}
			_currentStateName = transition.TargetStateName;
			RefreshState();
		}
	}
}
