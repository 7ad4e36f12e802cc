/*
 * Counts events of type TEvent whose subtype matches and which the owning Trigger accepts, and
 * after each counted event dispatches a TriggerHandlerEvent of Update or Complete. LevelCondition
 * listens for these events.
 */
using System;
using Belmera.Common.Events;

namespace Belmera.Common.Triggers
{
	public class TriggerHandler<TEvent, TEventType, TEventTarget> : ITriggerHandler
		where TEvent : BaseEvent<TEventType, TEventTarget>
		where TEventType : struct, IConvertible
	{
		public int NeededCount { get; protected set; }
		public int CurrentCount { get; private set; }
		/// <summary>
		/// NeededCount 3 completes on the third match; NeededCount 0 is complete immediately after
		/// Start.
		/// </summary>
		public bool IsComplete => CurrentCount >= NeededCount;
		public TEventType EventType { get; protected set; }
		public Trigger<TEvent, TEventType, TEventTarget> Trigger { get; protected set; }

		public TriggerHandler(int neededCount, TEventType eventType, Trigger<TEvent, TEventType, TEventTarget> trigger)
		{
			NeededCount = neededCount;
			EventType = eventType;
			Trigger = trigger;
		}

		public virtual void Start()
		{
			CurrentCount = 0;
			// Removing before adding keeps a restarted handler from being subscribed twice.
			EventManager.Instance.RemoveEventListener<TEvent>(OnEvent);
			EventManager.Instance.AddEventListener<TEvent>(OnEvent);
		}

		public virtual void Stop()
		{
			EventManager.Instance?.RemoveEventListener<TEvent>(OnEvent);
		}

		protected virtual void OnEvent(TEvent triggerEvent)
		{
			// Counting goes on past NeededCount, and every further match dispatches Complete
			// again.
			if (triggerEvent.EventSubtype.Equals(EventType) && Trigger.EventFitsConditions(triggerEvent, this))
			{
				IncreaseCount();
			}
		}

		protected void IncreaseCount()
		{
			CurrentCount++;
			EventManager.Instance.DispatchEvent(new TriggerHandlerEvent(
				IsComplete ? TriggerHandlerEventType.TriggerHandlerComplete : TriggerHandlerEventType.TriggerHandlerUpdate, this));
		}
	}
}
