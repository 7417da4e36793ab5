// Stand-ins for UnityEngine's particle components: ParticleSystem (with its main module),
// ParticleSystemRenderer and the legacy ParticleAnimator, ParticleEmitter and ParticleRenderer.
// Nothing is drawn or simulated: a system only keeps its state (playing or stopped) and settings.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private bool m_Playing;

        // Settings (copied on Instantiate).
        public float emissionRate { get; set; } = 10f;
        internal MinMaxGradient startColorSetting = new MinMaxGradient(Color.white);

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public bool isStopped
        {
            get { return !m_Playing; }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        // There are no live particles to remove.
        public void Clear()
        {
        }

        // Writes go through to the system, as with the engine's module structs.
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxGradient startColor
            {
                get { return m_System.startColorSetting; }
                set { m_System.startColorSetting = value; }
            }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public Color color { get; set; }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh { get; set; }
    }

    public sealed class ParticleRenderer : Renderer
    {
    }

    public sealed class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
    }

    public sealed class ParticleAnimator : Component
    {
        public Color[] colorAnimation { get; set; } = new Color[5];
    }
}
