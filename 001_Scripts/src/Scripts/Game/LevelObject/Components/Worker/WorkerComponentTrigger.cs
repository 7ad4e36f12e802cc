/*
 * Trigger asset for worker events that creates WorkerComponentTriggerHandler instances. It accepts
 * a real event only if the worker's current task is in the configured list, or the list is empty.
 * It also accepts a null event, which its handler sends to check the target worker's present
 * state. A TaskCancelled trigger then passes when the worker has no task, and a TaskStarted
 * trigger passes when it has one.
 */
using System.Collections.Generic;
using Belmera.Common.Triggers;
using JetBrains.Annotations;
using Belmera.Game.Level;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Worker
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Worker trigger", fileName = "WorkerTrigger")]
    public class WorkerComponentTrigger : TriggerWithLevelObject<
        WorkerComponentEvent,
        WorkerComponentEventType,
        WorkerComponent>
    {
        [SerializeField] private List<TaskManagement.Task> _possibleTasks;

        public override ITriggerHandler GetHandler() =>
            new WorkerComponentTriggerHandler(NeededCount, EventType, this);

        public override ITriggerHandler GetHandler(LevelObject levelObject) =>
            new WorkerComponentTriggerHandler(
                NeededCount, EventType, this, levelObject);

        public override bool EventFitsConditions(WorkerComponentEvent triggerEvent,
            TriggerHandler<WorkerComponentEvent, WorkerComponentEventType, WorkerComponent> triggerHandler)
        {
            // For a real event, reading CurrentTask.Task requires the worker to have a current
            // task; an empty _possibleTasks accepts any task.
            if (triggerEvent != null)
                return (_possibleTasks.Count == 0 || _possibleTasks.Contains(triggerEvent.Target.CurrentTask.Task)) &&
                       base.EventFitsConditions(triggerEvent, triggerHandler);
            // A null event needs a handler that was built with a level object and found a
            // WorkerComponent on it.
            if (!(triggerHandler is WorkerComponentTriggerHandler handler) ||
                handler.Target == null) return false;
            if (EventType == WorkerComponentEventType.TaskCancelled && handler.Target.CurrentTask == null)
                return true;
            if (EventType == WorkerComponentEventType.TaskStarted && handler.Target.CurrentTask != null) return true;
            // Any other event type never passes the null-event check.
            return false;
        }

        protected override LevelObject GetEventLevelObject(WorkerComponentEvent triggerEvent) =>
            triggerEvent.Target.LevelObject;
    }
}
