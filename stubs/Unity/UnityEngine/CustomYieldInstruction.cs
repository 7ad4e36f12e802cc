// Stand-in for the Unity engine: a wait that lasts while keepWaiting is true, checked each frame after Update.
namespace UnityEngine
{
    public abstract class CustomYieldInstruction
    {
        internal abstract bool keepWaiting { get; }

        internal virtual void Begin()
        {
        }
    }
}
