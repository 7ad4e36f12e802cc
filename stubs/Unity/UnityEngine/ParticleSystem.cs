// Stand-in for the Unity engine: a particle system that keeps whether it plays and its shape radius; no particles.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField]
        private float m_ShapeRadius = 1f;
        [NonSerialized]
        private bool m_Playing;

        public bool isPlaying => m_Playing;

        public ShapeModule shape => new ShapeModule(this);

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Clear()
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
