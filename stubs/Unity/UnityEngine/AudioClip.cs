// Stand-in for the Unity engine: a sound asset; it holds no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }
    }
}
