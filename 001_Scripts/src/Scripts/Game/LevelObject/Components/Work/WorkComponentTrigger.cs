/*
 * Trigger asset for work events that also requires the event's WorkComponent progress to pass a
 * configured comparison.
 */
using Belmera.Common.Triggers;
using JetBrains.Annotations;
using Belmera.Game.Level;
using Belmera.Utils;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Work
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Work trigger", fileName = "WorkTrigger")]
    public class WorkComponentTrigger : TriggerWithLevelObject<WorkComponentEvent, WorkComponentEventType,
        WorkComponent>
    {
        [SerializeField] private ValueComparer _workProgress;

        protected override LevelObject GetEventLevelObject(WorkComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }

        public override bool EventFitsConditions(WorkComponentEvent triggerEvent,
            TriggerHandler<WorkComponentEvent, WorkComponentEventType, WorkComponent> triggerHandler)
        {
            // Progress is read from the component when the condition is evaluated, not taken from
            // the event. The comparison runs first and skips the base conditions when it fails.
            return _workProgress.IsValidValue(triggerEvent.Target.WorkProgress) &&
                   base.EventFitsConditions(triggerEvent, triggerHandler);
        }
    }
}
