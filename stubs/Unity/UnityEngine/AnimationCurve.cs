// Stand-in for the Unity engine: a curve of keys (from the scene or asset, sorted by time), evaluated as cubic Hermite segments over the keys' tangents.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Ignores wrap modes and key weights: outside the keys it holds the end values, and each
    /// segment is plain unweighted Hermite.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Keyframe[] m_Keys;

        public float Evaluate(float time)
        {
            if (m_Keys == null || m_Keys.Length == 0)
            {
                return 0f;
            }
            if (time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            Keyframe last = m_Keys[m_Keys.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int next = 1;
            while (m_Keys[next].time < time)
            {
                next++;
            }
            Keyframe from = m_Keys[next - 1];
            Keyframe to = m_Keys[next];
            float span = to.time - from.time;
            if (span <= 0f)
            {
                return to.value;
            }
            float t = (time - from.time) / span;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * from.value + h10 * span * from.outTangent + h01 * to.value + h11 * span * to.inTangent;
        }
    }
}
