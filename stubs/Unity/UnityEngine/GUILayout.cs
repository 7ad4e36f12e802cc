// Stand-in for the Unity engine: automatic-layout immediate-mode GUI; draws nothing, and a button is pressed when the host says so.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUILayout
    {
        internal static readonly HashSet<string> PressedButtons = new HashSet<string>();

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            func(id);
            return screenRect;
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        /// <summary>
        /// Pressed when its text is in PressedButtons, so buttons with equal labels press together;
        /// Unity tracks clicks on each drawn button.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return PressedButtons.Contains(text);
        }

        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                if (PressedButtons.Contains(texts[i]))
                {
                    return i;
                }
            }
            return selected;
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }
    }
}
