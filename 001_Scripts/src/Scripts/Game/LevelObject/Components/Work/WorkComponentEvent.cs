/*
 * Event pairing a WorkComponentEventType, such as start, progress or completion, with the
 * WorkComponent that raised it.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Work
{
    public class WorkComponentEvent : BaseEvent<WorkComponentEventType, WorkComponent>
    {
        public WorkComponentEvent(WorkComponentEventType eventSubtype, WorkComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
