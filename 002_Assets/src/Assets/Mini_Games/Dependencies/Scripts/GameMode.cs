/*
 * Game mode constants; Timeless, with value 0, is the only one.
 */
namespace Profile
{
    public static class GameMode
    {
        public const int Timeless = 0;
    }
}
