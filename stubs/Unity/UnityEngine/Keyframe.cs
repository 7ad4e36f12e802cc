// Stand-in for the Unity engine: one key of an AnimationCurve, as a scene or asset stores it.
using System;

namespace UnityEngine
{
    [Serializable]
    internal struct Keyframe
    {
        private float m_Time;
        private float m_Value;
        private float m_InTangent;
        private float m_OutTangent;

        internal float time => m_Time;

        internal float value => m_Value;

        internal float inTangent => m_InTangent;

        internal float outTangent => m_OutTangent;
    }
}
