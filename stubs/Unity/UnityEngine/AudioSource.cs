// Stand-in for the Unity engine: a sound source that keeps its settings; no sound is made.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_AudioClip;
        [SerializeField]
        private float m_Volume = 1f;
        [SerializeField]
        private bool m_Loop;

        public AudioClip clip
        {
            get => m_AudioClip;
            set => m_AudioClip = value;
        }

        public float volume
        {
            get => m_Volume;
            set => m_Volume = Mathf.Clamp01(value);
        }

        public bool loop
        {
            get => m_Loop;
            set => m_Loop = value;
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
