/*
 * An event that carries a tutorial index as its target, together with a tutorial event subtype.
 */
using Belmera.Common.Events;

namespace Level.Tutorial
{
    public class TutorialEvent : BaseEvent<TutorialEventType, int>
    {
        public TutorialEvent(TutorialEventType subtype, int target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
