using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
    public class VisibilityAreComponentEvent : BaseEvent<VisibilityAreComponentEventType, VisibilityAreaComponent>
    {
        public VisibilityAreComponentEvent(VisibilityAreComponentEventType eventSubtype, VisibilityAreaComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
