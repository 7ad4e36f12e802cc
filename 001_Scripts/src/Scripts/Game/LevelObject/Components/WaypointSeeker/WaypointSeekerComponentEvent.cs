/*
 * Event pairing a WaypointSeekerComponentEventType subtype with the WaypointSeekerComponent it
 * concerns; WaypointSeekerComponentTrigger reads its target's level object.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.WaypointSeeker
{
    public class WaypointSeekerComponentEvent : BaseEvent<WaypointSeekerComponentEventType, WaypointSeekerComponent>
    {
        public WaypointSeekerComponentEvent(WaypointSeekerComponentEventType eventSubtype, WaypointSeekerComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
