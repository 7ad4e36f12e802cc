/*
 * Four directions for a tutorial arrow's animation; Up is the default.
 */
namespace Level.Tutorial
{
    public enum PositionAnimationArrow
    {
        Up,
        Down,
        Left,
        Right
    }
}
