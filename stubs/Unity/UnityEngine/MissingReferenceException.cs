// Stand-in for the Unity engine: thrown when a destroyed object is still used.
using System;

namespace UnityEngine
{
    public class MissingReferenceException : Exception
    {
        internal MissingReferenceException(string message)
            : base(message)
        {
        }
    }
}
