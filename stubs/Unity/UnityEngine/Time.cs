// Stand-in for the Unity engine: frame time, advanced by the host one frame at a time.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        private static float s_DeltaTime;
        private static float s_UnscaledDeltaTime;
        private static float s_TimeScale = 1f;
        private static int s_FrameCount;

        public static float deltaTime => s_DeltaTime;

        public static float unscaledDeltaTime => s_UnscaledDeltaTime;

        public static float time => (float)s_Time;

        /// <summary>
        /// Internal here, while Unity's Time.frameCount is public.
        /// </summary>
        internal static int frameCount => s_FrameCount;

        public static float timeScale
        {
            get => s_TimeScale;
            set
            {
                if (value < 0f)
                {
                    Debug.LogWarning("Time.timeScale is out of range. The value cannot be negative.");
                    return;
                }
                s_TimeScale = value;
            }
        }

        internal static void Advance(float unscaledDeltaTime)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = unscaledDeltaTime;
            s_DeltaTime = unscaledDeltaTime * s_TimeScale;
            s_UnscaledTime += unscaledDeltaTime;
            s_Time += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
            s_FrameCount = 0;
        }
    }
}
