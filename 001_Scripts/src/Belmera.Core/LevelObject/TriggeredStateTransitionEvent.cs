/*
 * Raised by a TriggeredStateTransition with a subtype such as TriggersComplete; the LevelObject
 * matches it against its current state's transitions.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;

namespace Belmera.Game.LevelObject
{
    public class TriggeredStateTransitionEvent : BaseEvent<TriggeredStateTransitionEventType, TriggeredStateTransition>
    {
        public TriggeredStateTransitionEvent(TriggeredStateTransitionEventType eventSubtype, TriggeredStateTransition target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
