// Stand-in for the Unity engine: immediate-mode GUI; draws nothing.
namespace UnityEngine
{
    public class GUI
    {
        public delegate void WindowFunction(int id);

        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }
}
