// Stand-in for the Unity engine: mouse and keyboard state, set by the host for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<int> s_ButtonsHeld = new HashSet<int>();
        private static readonly HashSet<int> s_ButtonsDown = new HashSet<int>();
        private static readonly HashSet<int> s_ButtonsUp = new HashSet<int>();
        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
        private static Vector3 s_MousePosition;
        private static string s_InputString = string.Empty;

        public static string inputString => s_InputString;

        public static Vector3 mousePosition => s_MousePosition;

        public static bool GetMouseButton(int button)
        {
            return s_ButtonsHeld.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_ButtonsDown.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return s_ButtonsUp.Contains(button);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            // Only Mouse0 to Mouse2 map onto mouse buttons 0 to 2 here; Unity also reports Mouse3
            // to Mouse6 for the extra buttons.
            return s_KeysDown.Contains(key) || key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 && s_ButtonsDown.Contains(key - KeyCode.Mouse0);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_KeysUp.Contains(key) || key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 && s_ButtonsUp.Contains(key - KeyCode.Mouse0);
        }

        internal static void SetMousePosition(Vector3 position)
        {
            s_MousePosition = position;
        }

        internal static void PressMouseButton(int button)
        {
            s_ButtonsHeld.Add(button);
            s_ButtonsDown.Add(button);
        }

        internal static void ReleaseMouseButton(int button)
        {
            s_ButtonsHeld.Remove(button);
            s_ButtonsUp.Add(button);
        }

        internal static void PressKey(KeyCode key)
        {
            s_KeysDown.Add(key);
        }

        internal static void ReleaseKey(KeyCode key)
        {
            s_KeysUp.Add(key);
        }

        internal static void TypeText(string text)
        {
            s_InputString += text;
        }

        internal static void EndFrame()
        {
            s_InputString = string.Empty;
            s_ButtonsDown.Clear();
            s_ButtonsUp.Clear();
            s_KeysDown.Clear();
            s_KeysUp.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_ButtonsHeld.Clear();
            s_MousePosition = new Vector3(0f, 0f, 0f);
        }
    }
}
