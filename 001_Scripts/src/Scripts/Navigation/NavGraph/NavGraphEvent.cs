/*
 * Event carrying a subtype and the NavGraph it concerns; NavGraph raises it with BlockersUpdated.
 */
using Belmera.Common.Events;

namespace Belmera.Game.NavGraph
{
    public class NavGraphEvent : BaseEvent<NavGraphEventType, NavGraph>
    {
        public NavGraphEvent(NavGraphEventType eventSubtype, NavGraph target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
