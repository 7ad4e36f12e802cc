/*
 * Trigger asset, created from the Belmera/Trigger menu, for waypoint seeker events; it finds an
 * event's level object through the target component's LevelObject.
 */
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.WaypointSeeker
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Waypoint seeker trigger")]
    public class WaypointSeekerComponentTrigger : TriggerWithLevelObject<WaypointSeekerComponentEvent,
        WaypointSeekerComponentEventType,
        WaypointSeekerComponent>
    {
        protected override LevelObject GetEventLevelObject(WaypointSeekerComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
