// Stand-in for the Unity engine: the window and monitor sizes; resolution changes are recorded at once.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; internal set; }

        public int height { get; internal set; }
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public static class Screen
    {
        private static int s_Width;
        private static int s_Height;
        private static Resolution s_CurrentResolution;
        private static bool s_FullScreen;
        private static FullScreenMode s_FullScreenMode;

        static Screen()
        {
            Reset();
        }

        public static int width => s_Width;

        public static int height => s_Height;

        public static Resolution currentResolution => s_CurrentResolution;

        public static bool fullScreen
        {
            get => s_FullScreen;
            set
            {
                s_FullScreen = value;
                if (!value)
                {
                    s_FullScreenMode = FullScreenMode.Windowed;
                }
                else if (s_FullScreenMode == FullScreenMode.Windowed)
                {
                    s_FullScreenMode = FullScreenMode.FullScreenWindow;
                }
            }
        }

        public static FullScreenMode fullScreenMode
        {
            get => s_FullScreenMode;
            set
            {
                s_FullScreenMode = value;
                s_FullScreen = value != FullScreenMode.Windowed;
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            s_Width = width;
            s_Height = height;
            fullScreenMode = fullscreenMode;
        }

        internal static void SetMonitor(int width, int height)
        {
            s_CurrentResolution = new Resolution { width = width, height = height };
            s_Width = width;
            s_Height = height;
        }

        internal static void Reset()
        {
            // A fixed 1920 by 1080 monitor, while Unity reports the real display's resolution.
            SetMonitor(1920, 1080);
            s_FullScreen = true;
            s_FullScreenMode = FullScreenMode.FullScreenWindow;
        }
    }
}
