// Stand-in for the Unity engine: waits for a time in unscaled time; can be yielded again once it has run out.
namespace UnityEngine
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_WaitTime;
        private double m_WaitUntil = -1;

        public WaitForSecondsRealtime(float time)
        {
            m_WaitTime = time;
        }

        internal override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0)
                {
                    Begin();
                }
                if (Time.s_UnscaledTime < m_WaitUntil)
                {
                    return true;
                }
                m_WaitUntil = -1;
                return false;
            }
        }

        internal override void Begin()
        {
            m_WaitUntil = Time.s_UnscaledTime + m_WaitTime;
        }
    }
}
