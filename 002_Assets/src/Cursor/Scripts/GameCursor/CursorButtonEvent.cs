/*
 * Event that carries a cursor enter or exit subtype, with the CursorButton that raised it as its
 * target.
 */
using Belmera.Common.Events;


namespace GameCursor
{
    public class CursorButtonEvent : BaseEvent<CursorButtonEventType, CursorButton>
    {
        public CursorButtonEvent(CursorButtonEventType subtype, CursorButton target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }
}
