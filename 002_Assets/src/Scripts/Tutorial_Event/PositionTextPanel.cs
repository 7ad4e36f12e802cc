/*
 * Five tutorial text panel positions; None is zero and so the default.
 */
namespace Level.Tutorial
{
    public enum PositionTextPanel
    {
        None,
        Up,
        Down,
        UpButton,
        DownButton
    }
}
