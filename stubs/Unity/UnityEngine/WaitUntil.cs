// Stand-in for the Unity engine: waits until a condition is true.
using System;

namespace UnityEngine
{
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        internal override bool keepWaiting => !m_Predicate();
    }
}
