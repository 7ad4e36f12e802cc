/*
 * Trigger asset configured with an event subtype and a needed count, which creates handlers that
 * count matching events of type TEvent. Subclasses narrow which events count by overriding
 * EventFitsConditions.
 */
using System;
using Belmera.Common.Events;
using UnityEngine;

namespace Belmera.Common.Triggers
{
	public abstract class Trigger<TEvent, TEventType, TEventTarget> : BaseTrigger
		where TEvent : BaseEvent<TEventType, TEventTarget>
		where TEventType : struct, IConvertible
	{
		[SerializeField] private TEventType _eventType;
		[SerializeField] private int _neededCount = 1;

		public TEventType EventType => _eventType;
		public int NeededCount => _neededCount;

		/// <summary>
		/// Each call builds a new handler, so counts belong to the handler, not the shared asset.
		/// </summary>
		public override ITriggerHandler GetHandler()
		{
			return new TriggerHandler<TEvent, TEventType, TEventTarget>(NeededCount, EventType, this);
		}

		/// <summary>
		/// By default every event with the configured subtype counts.
		/// </summary>
		public virtual bool EventFitsConditions(TEvent triggerEvent, TriggerHandler<TEvent, TEventType, TEventTarget> triggerHandler)
		{
			return true;
		}
	}
}
