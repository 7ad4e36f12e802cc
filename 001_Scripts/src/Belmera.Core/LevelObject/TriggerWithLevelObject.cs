/*
 * Provides a trigger base and handler for events about a LevelObject, filtered by target type. Any
 * passes every event, TriggerOwner passes only events about the object the handler was built for,
 * and LevelObjectWithTags passes objects sharing a tag with _targetTags. Subclasses say which
 * LevelObject an event concerns. TriggerOwner triggers need their handler built through
 * GetHandler(LevelObject), because the parameterless overload throws for them.
 */
using System;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
	public class TriggerWithLevelObjectHandler<TEvent, TEventType, TEventTarget> : TriggerHandler<TEvent, TEventType, TEventTarget>
		where TEvent : BaseEvent<TEventType, TEventTarget>
		where TEventType : struct, IConvertible
	{
		/// <summary>
		/// Null when the handler comes from the constructor without a target object.
		/// </summary>
		public LevelObject TargetLevelObject { get; protected set; }

		public TriggerWithLevelObjectHandler(int neededCount, TEventType eventType, Trigger<TEvent, TEventType, TEventTarget> trigger) : base(neededCount, eventType, trigger)
		{
		}

		public TriggerWithLevelObjectHandler(int neededCount, TEventType eventType, Trigger<TEvent, TEventType, TEventTarget> trigger, LevelObject targetLevelObject) : base(neededCount, eventType, trigger)
		{
			TargetLevelObject = targetLevelObject;
		}

	}

	public abstract class TriggerWithLevelObject<TEvent, TEventType, TEventTarget> : Trigger<TEvent, TEventType, TEventTarget>, ITriggerWithLevelObject
		where TEvent : BaseEvent<TEventType, TEventTarget>
		where TEventType : struct, IConvertible
	{
		[SerializeField] private TriggerWithLevelObjectType _targetType;
		[SerializeField, HideInInspector] private TagCollection _targetTags;
		[SerializeField, HideInInspector] private int _targetPrefabId;
		[SerializeField, HideInInspector] private int _targetInstanceId;

		public TriggerWithLevelObjectType TargetType => _targetType;

		override public ITriggerHandler GetHandler()
		{
			if (_targetType == TriggerWithLevelObjectType.TriggerOwner)
			{
				// An owner-targeted trigger cannot match without an owner;
				// TriggeredStateTransition.SetupTriggerHandler routes such triggers to the
				// overload below.
				throw new NotImplementedException("For trigger type 'TriggerOwner' you need to call GetHandler(LevelObject levelObject) instead");
			}
			return base.GetHandler();
		}

		/// <summary>
		/// Virtual so subclasses can return their own handler type, as LevelObjectStateTrigger
		/// does.
		/// </summary>
		public virtual ITriggerHandler GetHandler(LevelObject levelObject) =>
			new TriggerWithLevelObjectHandler<TEvent, TEventType, TEventTarget>(NeededCount, EventType, this, levelObject);

		public override bool EventFitsConditions(TEvent triggerEvent, TriggerHandler<TEvent, TEventType, TEventTarget> triggerHandler)
		{
			switch (_targetType)
			{
				case TriggerWithLevelObjectType.Any:
					return true;

				case TriggerWithLevelObjectType.TriggerOwner:
					// Reference comparison with the owner passed when this handler was created.
					return GetEventLevelObject(triggerEvent) == ((TriggerWithLevelObjectHandler<TEvent, TEventType, TEventTarget>)triggerHandler).TargetLevelObject;

				case TriggerWithLevelObjectType.LevelObjectWithTags:
					return GetEventLevelObject(triggerEvent).TagCollection.HasIntersection(_targetTags);

				default:
					// Any unlisted target type never matches.
					return false;
			}
		}

		protected abstract LevelObject GetEventLevelObject(TEvent triggerEvent);
	}
}
