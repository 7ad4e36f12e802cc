// Stand-in for the Unity engine: the listener; keeps the global pause and volume.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;

        public static bool pause { get; set; }

        public static float volume
        {
            get => s_Volume;
            set => s_Volume = value;
        }
    }
}
