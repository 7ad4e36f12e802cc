using Belmera.Common.Events;

namespace Belmera.Game.NavGraph
{
    public class NavGraphEvent : BaseEvent<NavGraphEventType, global::Belmera.Game.NavGraph.NavGraph>
    {
        public NavGraphEvent(NavGraphEventType eventSubtype, global::Belmera.Game.NavGraph.NavGraph target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
