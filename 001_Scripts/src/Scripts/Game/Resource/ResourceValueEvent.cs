/*
 * Event whose subtype and target, the ResourceValue it concerns, are fixed by the constructor.
 */
using Belmera.Common.Events;

namespace Belmera.Game.Resources
{
    public class ResourceValueEvent : BaseEvent<ResourceValueEventType, ResourceValue>
    {
        public ResourceValueEvent(ResourceValueEventType eventSubtype, ResourceValue target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
