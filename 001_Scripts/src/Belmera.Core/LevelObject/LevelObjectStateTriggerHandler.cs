/*
 * Counts LevelObjectEvents of subtype StateChanged or Disabled for a LevelObjectStateTrigger.
 * Without exit mode, each fitting event increments the count. In exit mode, an object seen in a
 * listed state is remembered, and the count increments when a later event about it no longer fits.
 * For example, with list {"Open"}, a change to "Open" records the object, and a change to "Closed"
 * removes it and counts one.
 */
using System.Collections.Generic;
using Belmera.Common.Triggers;

namespace Belmera.Game.LevelObject
{
	public class LevelObjectStateTriggerHandler : TriggerWithLevelObjectHandler<LevelObjectEvent, LevelObjectEventType, Game.LevelObject.LevelObject>
	{
		/// <summary>
		/// A HashSet, so an object reported in a listed state several times is still counted once
		/// when it leaves.
		/// </summary>
		private HashSet<Game.LevelObject.LevelObject> _levelObjectsWaitingForExit;

		public LevelObjectStateTriggerHandler(int neededCount, LevelObjectEventType eventType, Trigger<LevelObjectEvent, LevelObjectEventType, Game.LevelObject.LevelObject> trigger) : base(neededCount, eventType, trigger)
		{
			_levelObjectsWaitingForExit = new HashSet<Game.LevelObject.LevelObject>();
		}

		public LevelObjectStateTriggerHandler(int neededCount, LevelObjectEventType eventType, Trigger<LevelObjectEvent, LevelObjectEventType, Game.LevelObject.LevelObject> trigger, LevelObject targetLevelObject) : base(neededCount, eventType, trigger, targetLevelObject)
		{
			_levelObjectsWaitingForExit = new HashSet<Game.LevelObject.LevelObject>();
		}

		protected override void OnEvent(LevelObjectEvent triggerEvent)
		{
			if (triggerEvent.EventSubtype != LevelObjectEventType.Disabled && triggerEvent.EventSubtype != LevelObjectEventType.StateChanged)
			{
				return;
			}
			// The exit check comes first, so a remembered object that no longer fits is counted
			// and not re-evaluated as an entry.
			if (_levelObjectsWaitingForExit.Contains(triggerEvent.Target) && !Trigger.EventFitsConditions(triggerEvent, this))
			{
				_levelObjectsWaitingForExit.Remove(triggerEvent.Target);
				IncreaseCount();
				return;
			}
			if (Trigger.EventFitsConditions(triggerEvent, this))
			{
				if (((LevelObjectStateTrigger)Trigger).OnExitFromThatStates)
				{
					_levelObjectsWaitingForExit.Add(triggerEvent.Target);
					return;
				}
				IncreaseCount();
			}
		}
	}
}
