/*
 * Event pairing an activation or deactivation subtype with the VisibilityAreaComponent that raised
 * it through the scene EventManager.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
    public class VisibilityAreaComponentEvent : BaseEvent<VisibilityAreaComponentEventType, VisibilityAreaComponent>
    {
        public VisibilityAreaComponentEvent(VisibilityAreaComponentEventType eventSubtype, VisibilityAreaComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
