/*
 * Trigger asset, created from the Unity asset menu, for runner events. It resolves the involved
 * level object from the event target and runs subtype and waypoint-tag checks before falling back
 * to its base class's condition matching.
 */
using System;
using Belmera.Common.Triggers;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Runner trigger", fileName = "RunnerTrigger")]
    public class RunnerComponentTrigger : TriggerWithLevelObject<RunnerComponentEvent, RunnerComponentEventType, RunnerComponent>
    {
        [SerializeField] private TagCollection _targetTagWaypoint;
        [SerializeField] private TagCollection _reachedWaypointTags;

        public override bool EventFitsConditions(RunnerComponentEvent triggerEvent,TriggerHandler<RunnerComponentEvent, RunnerComponentEventType, RunnerComponent> triggerHandler)
        {
            if (triggerEvent.EventSubtype == RunnerComponentEventType.WaypointReached)
                throw new NotImplementedException();

            // With no target waypoint tags configured, matching goes straight to the base
            // conditions.
            if (_targetTagWaypoint.Count == 0) return base.EventFitsConditions(triggerEvent, triggerHandler);
            
            if (triggerEvent.EventSubtype == RunnerComponentEventType.TargetWaypointNotFound)
                throw new NotImplementedException();
                
            return base.EventFitsConditions(triggerEvent, triggerHandler);
        }

        /// <summary>
        /// The level object is taken from the runner component that dispatched the event.
        /// </summary>
        protected override LevelObject GetEventLevelObject(RunnerComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
