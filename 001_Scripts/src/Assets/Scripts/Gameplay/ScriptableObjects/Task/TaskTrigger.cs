/*
 * Trigger that counts task manager events for a chosen set of tasks, optionally tied to one level
 * object; an event is about the queued task's target.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    public class TaskTriggerHandler : TriggerWithLevelObjectHandler<TaskInQueueEvent, TaskManagerEventType, TaskInQueue>
    {
        public TaskTriggerHandler(int neededCount, TaskManagerEventType eventType, Trigger<TaskInQueueEvent, TaskManagerEventType, TaskInQueue> trigger) : base(neededCount, eventType, trigger)
        {
        }

        public TaskTriggerHandler(int neededCount, TaskManagerEventType eventType, Trigger<TaskInQueueEvent, TaskManagerEventType, TaskInQueue> trigger, LevelObject.LevelObject targetLevelObject) : base(neededCount, eventType, trigger, targetLevelObject)
        {
            TargetLevelObject = targetLevelObject;
        }

        public bool ContainsTask(Task task)
        {
            // The cast relies on the handler having been created by a TaskTrigger, as both
            // GetHandler overloads do.
            return ((TaskTrigger) Trigger).ContainsTask(task);
        }
    }

    [CreateAssetMenu(menuName = "Belmera/Trigger/Task trigger", fileName = "TaskTrigger")]
    public class TaskTrigger : TriggerWithLevelObject<TaskInQueueEvent, TaskManagerEventType, TaskInQueue>
    {
        [SerializeField]
        private List<Task> _possibleTasks;

        public override ITriggerHandler GetHandler()
        {
            return new TaskTriggerHandler(NeededCount, EventType, this);
        }

        public override ITriggerHandler GetHandler(LevelObject.LevelObject levelObject)
        {
            return new TaskTriggerHandler(NeededCount, EventType, this, levelObject);
        }

        public override bool EventFitsConditions(TaskInQueueEvent triggerEvent, TriggerHandler<TaskInQueueEvent, TaskManagerEventType, TaskInQueue> triggerHandler)
        {
            // The task filter runs first, so the base conditions only see events for listed tasks.
            return ContainsTask(triggerEvent.Target.Task) && base.EventFitsConditions(triggerEvent, triggerHandler);
        }

        public bool ContainsTask(Task task)
        {
            // An empty list accepts any task.
            return _possibleTasks.Count == 0 || _possibleTasks.Contains(task);
        }

        protected override Game.LevelObject.LevelObject GetEventLevelObject(TaskInQueueEvent triggerEvent)
        {
            // The queued task's target, not its initiator, is matched against the trigger's level
            // object.
            return triggerEvent.Target.Target;
        }
    }
}
