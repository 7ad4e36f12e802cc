/*
 * Event carrying a task manager event subtype and the queued task it concerns.
 */
using Belmera.Common.Events;

namespace Belmera.Game.TaskManagement
{
    public class TaskInQueueEvent : BaseEvent<TaskManagerEventType, TaskInQueue>
    {
        public TaskInQueueEvent(TaskManagerEventType eventSubtype, TaskInQueue target)
        {
            this.EventSubtype = eventSubtype;
            this.Target = target;
        }
    }
}
