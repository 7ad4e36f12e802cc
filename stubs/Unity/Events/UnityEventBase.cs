// Stand-in for the Unity engine: the base of UnityEvents, which keeps the listeners added at run time.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> m_Calls;

        private List<Delegate> calls => m_Calls ??= new List<Delegate>();

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        private protected void AddCall(Delegate call)
        {
            calls.Add(call);
        }

        private protected void RemoveCall(Delegate call)
        {
            calls.RemoveAll(existing => existing.Equals(call));
        }

        private protected Delegate[] GetCalls()
        {
            return calls.ToArray();
        }
    }
}
