/*
 * The two dialog events, Show and Hide; Show is the default.
 */
namespace Level.Dialogs
{
    public enum DialogEventType
    {
        Show,
        Hide
    }
}
