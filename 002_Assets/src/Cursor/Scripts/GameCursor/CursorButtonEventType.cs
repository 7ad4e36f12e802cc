namespace GameCursor
{
    /// <summary>
    /// The two hover states for cursor buttons: pointer entering and pointer leaving.
    /// </summary>
    public enum CursorButtonEventType
    {
        MouseOver,
        MouseOut
    }
}
