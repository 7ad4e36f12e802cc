// Stand-in for the Unity engine: a particle system that keeps its shape radius; no particles.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField]
        private float m_ShapeRadius = 1f;

        public ShapeModule shape => new ShapeModule(this);

        /// <summary>
        /// Does nothing in this stub, while Unity starts emitting particles.
        /// </summary>
        public void Play()
        {
        }

        public void Stop()
        {
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal ShapeModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public float radius
            {
                get => m_ParticleSystem.m_ShapeRadius;
                set => m_ParticleSystem.m_ShapeRadius = value;
            }
        }
    }
}
