/*
 * Six cursor moves: Normal, four directions and Move; Normal is the default.
 */
namespace GameCursor
{
    public enum CursorMove
    {
        Normal,
        Up,
        Down,
        Left,
        Right,
        Move
    }
}
