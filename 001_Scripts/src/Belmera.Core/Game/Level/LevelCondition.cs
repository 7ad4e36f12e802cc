/*
 * Wraps a trigger asset as a level goal: StartListen obtains and starts one handler, kept and
 * reused, and listens for TriggerHandlerEvents. When its own handler reports completion it sets
 * IsComplete and dispatches one LevelConditionEvent Complete per listening run.
 */
using System;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.Level
{
	[Serializable]
	public class LevelCondition
	{
		[SerializeField] private BaseTrigger _trigger;

		protected ITriggerHandler _triggerHandler;

		public BaseTrigger Trigger => _trigger;
		public bool IsComplete { get; protected set; }
		/// <summary>
		/// Relies on the handler having been created already by NeededCount or StartListen.
		/// </summary>
		public virtual int CurrentCount => _triggerHandler.CurrentCount;
		/// <summary>
		/// Creates the handler lazily so the needed count can be read before listening; StartListen
		/// then reuses it.
		/// </summary>
		public virtual int NeededCount => (_triggerHandler ??= _trigger.GetHandler()).NeededCount;

		public virtual void StartListen()
		{
			// Resetting here lets a restarted condition complete again.
			IsComplete = false;
			EventManager.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerEvent);
			if (_triggerHandler == null)
			{
				_triggerHandler = _trigger.GetHandler();
			}
			_triggerHandler.Start();
		}

		public virtual void StopListen()
		{
			EventManager.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerEvent);
			_triggerHandler?.Stop();
		}

		protected virtual void OnTriggerEvent(TriggerHandlerEvent triggerHandlerEvent)
		{
			// All conditions share this event type, so the reference check drops other conditions'
			// handlers.
			if (triggerHandlerEvent.Target != _triggerHandler)
			{
				return;
			}
			CheckComplete();
		}

		protected virtual void CheckComplete()
		{
			// The handler sends Complete on every further match, and this guard keeps the
			// condition's Complete event to one.
			if (IsComplete || !_triggerHandler.IsComplete)
			{
				return;
			}
			IsComplete = true;
			EventManager.Instance.DispatchEvent(new LevelConditionEvent(LevelConditionEventType.Complete, this));
		}
	}
}
