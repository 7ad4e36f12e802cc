// Stand-in for the Unity engine: a wait that lasts while keepWaiting is true, checked each frame after Update.
using System.Collections;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }

        internal virtual void Begin()
        {
        }
    }
}
