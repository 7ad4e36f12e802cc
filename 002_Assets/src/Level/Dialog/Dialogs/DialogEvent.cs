/*
 * Event whose target is a dialog's index in the level config, not the dialog itself.
 */
using Belmera.Common.Events;

namespace Level.Dialogs
{
    public class DialogEvent : BaseEvent<DialogEventType, int>
    {
        public DialogEvent(DialogEventType subtype, int target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
