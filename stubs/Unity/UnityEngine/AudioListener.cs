// Stand-in for the Unity engine: the listener; keeps the global pause.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }
}
