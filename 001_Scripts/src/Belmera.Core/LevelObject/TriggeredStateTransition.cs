/*
 * Defines one transition out of a LevelObjectState: a trigger whose handler counts events, plus
 * one or more descriptions of where to go. Setting Active to true starts the handler and listens
 * for TriggerHandlerEvent. When its own handler completes, it dispatches TriggersComplete, which
 * the owning LevelObject turns into PerformTransition. SetupTriggerHandler, called from
 * LevelObject.Awake, must run before Active is set.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using Belmera.Common.Triggers;
using UnityEngine;
using UnityEngine.Serialization;

namespace Belmera.Game.LevelObject
{
	[Serializable]
	public class TriggeredStateTransition
	{
		[SerializeField, Obsolete("Remove after RescueTeam")]
		private List<BaseTrigger> _triggers;
		[SerializeField]
		private BaseTrigger _trigger;
		[SerializeField, FormerlySerializedAs("_transitions")]
		private List<StateTransitionDescription> _states;

		private ITriggerHandler _triggerHandler;

		public bool Active
		{
			set
			{
				if (value)
				{
					// A transition with no descriptions is never started and never listens.
					if (_states == null || _states.Count == 0)
					{
						return;
					}

					EventManager.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerEvent);
					_triggerHandler.Start();
					return;
				}
				_triggerHandler.Stop();

				EventManager.Instance.RemoveEventListener<TriggerHandlerEvent>(OnTriggerEvent);
			}
		}

		/// <summary>
		/// A fresh random pick on every read. With 3 descriptions, the integer Range(0, 3) yields
		/// 0, 1 or 2, so two reads can return different descriptions.
		/// </summary>
		public StateTransitionDescription TransitionDescription => _states[UnityEngine.Random.Range(0, _states.Count)];

		public void SetupTriggerHandler(LevelObject owner)
		{
			// Owner-targeted triggers get a handler bound to this transition's LevelObject; all
			// others get the shared form.
			if (_trigger is ITriggerWithLevelObject triggerWithLevelObject && triggerWithLevelObject.TargetType == TriggerWithLevelObjectType.TriggerOwner)
			{
				_triggerHandler = triggerWithLevelObject.GetHandler(owner);
				return;
			}
			_triggerHandler = _trigger.GetHandler();
		}

		private void OnTriggerEvent(TriggerHandlerEvent triggerHandlerEvent)
		{
			// Every transition receives every handler event, so each keeps only events from its
			// own handler.
			if (_triggerHandler != triggerHandlerEvent.Target)
			{
				return;
			}
			if (_triggerHandler.IsComplete)
			{
				EventManager.Instance.DispatchEvent(new TriggeredStateTransitionEvent(TriggeredStateTransitionEventType.TriggersComplete, this));
			}
		}

		public ITriggerHandler TriggerHandler => _triggerHandler;
	}
}
