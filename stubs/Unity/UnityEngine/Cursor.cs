// Stand-in for the Unity engine: the mouse cursor; keeps the last cursor set for the host to read.
namespace UnityEngine
{
    public static class Cursor
    {
        internal static Texture2D LastTexture;
        internal static Vector2 LastHotspot;
        internal static CursorMode LastMode;
        private static bool s_Visible = true;

        public static bool visible
        {
            get => s_Visible;
            set => s_Visible = value;
        }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            LastTexture = texture;
            LastHotspot = hotspot;
            LastMode = cursorMode;
        }

        internal static void Reset()
        {
            s_Visible = true;
            LastTexture = null;
            LastHotspot = default;
            LastMode = CursorMode.Auto;
        }
    }
}
