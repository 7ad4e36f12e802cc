// Stand-in for the Unity engine: one key of an AnimationCurve, as a scene or asset stores it.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        private float m_Time;
        private float m_Value;
        private float m_InTangent;
        private float m_OutTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        internal float time => m_Time;

        internal float value => m_Value;

        internal float inTangent => m_InTangent;

        internal float outTangent => m_OutTangent;
    }
}
