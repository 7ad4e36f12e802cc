/*
 * Trigger asset matching LevelObjectEvents whose object passes the base target filter and is in
 * one of the listed states when the event arrives. With OnExitFromThatStates set, its handler
 * counts an object leaving those states rather than being in them.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
	[CreateAssetMenu(menuName = "Belmera/Trigger/Level object state trigger", fileName = "LevelObjectStateTrigger")]
	public class LevelObjectStateTrigger : TriggerWithLevelObject<LevelObjectEvent, LevelObjectEventType, Game.LevelObject.LevelObject>
	{
		[SerializeField, StatesListSelector(tagsPropertyName: "_targetTags")] private LevelObjectStatesList _targetLevelObjectState;
		[SerializeField] private bool _onExitFromThatStates;

		public bool OnExitFromThatStates { get => _onExitFromThatStates; }

		/// <summary>
		/// Both overloads build the same handler type, which knows how to track exits.
		/// </summary>
		public override ITriggerHandler GetHandler() => new LevelObjectStateTriggerHandler(NeededCount, EventType, this);

		public override ITriggerHandler GetHandler(LevelObject levelObject) => new LevelObjectStateTriggerHandler(NeededCount, EventType, this, levelObject);

		/// <summary>
		/// The base target filter runs first. Example: with list {"Open"}, an object now in "Open"
		/// fits and one in "Closed" does not.
		/// </summary>
		public override bool EventFitsConditions(LevelObjectEvent triggerEvent, TriggerHandler<LevelObjectEvent, LevelObjectEventType, Game.LevelObject.LevelObject> triggerHandler) => base.EventFitsConditions(triggerEvent, triggerHandler) &&
			_targetLevelObjectState.Contains(GetEventLevelObject(triggerEvent).CurrentStateName);

		protected override Game.LevelObject.LevelObject GetEventLevelObject(LevelObjectEvent triggerEvent) => triggerEvent.Target;
	}
}
