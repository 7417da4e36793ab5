// Stand-in for UnityEngine.AudioSource: nothing is heard. Play "plays" the clip for its length of
// game time (divided by the pitch), so isPlaying turns false again when it would have ended; a
// looping source plays until Stop. AudioClip is in Assets.cs, AudioListener in Device.cs.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing;
        private float m_End;

        // Settings (copied on Instantiate).
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;

        public bool isPlaying
        {
            get { return m_Playing && (loop || Time.time < m_End); }
        }

        public void Play()
        {
            if (clip == null)
            {
                m_Playing = false;
                return;
            }
            m_Playing = true;
            m_End = Time.time + (pitch > 0f ? clip.length / pitch : clip.length);
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
