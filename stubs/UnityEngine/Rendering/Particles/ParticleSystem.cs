// Stand-in for Unity's UnityEngine.ParticleSystem (engine not available here): plays and stops over simulated time (a non-looping
// system ends after its duration and lifetime, stopped particles live out their lifetime), with the module values it holds;
// emits nothing visible.
namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public partial class ParticleSystem : Component
    {
        private bool m_Playing;
        private float m_PlayStartTime;
        private float m_ParticlesAliveUntil = float.NegativeInfinity;

        internal MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        internal MinMaxCurve m_StartLifetime = 5f;
        internal float m_Duration = 5f;
        internal float m_SimulationSpeed = 1f;
        internal bool m_Loop = true;
        internal bool m_EmissionEnabled = true;
        internal MinMaxCurve m_RateOverTime = 10f;
        internal float m_ShapeRadius = 1f;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public ShapeModule shape
        {
            get { return new ShapeModule(this); }
        }

        public bool isPlaying
        {
            get
            {
                EndIfFinished();
                return m_Playing;
            }
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (!system.m_Playing)
                {
                    system.m_Playing = true;
                    system.m_PlayStartTime = Time.time;
                }
            }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.m_Playing)
                {
                    system.m_Playing = false;
                    // The stub counts particles alive for one full maximum lifetime after the
                    // stop, however old they are; Unity tracks each particle, so IsAlive there can
                    // end sooner.
                    system.m_ParticlesAliveUntil = Time.time + system.m_StartLifetime.constantMax / system.m_SimulationSpeed;
                }
            }
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
            {
                Clear(withChildren);
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_ParticlesAliveUntil = float.NegativeInfinity;
            }
        }

        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.isPlaying || Time.time < system.m_ParticlesAliveUntil)
                {
                    return true;
                }
            }
            return false;
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        private void EndIfFinished()
        {
            // Elapsed time is scaled by the current simulation speed, so changing the speed while
            // playing rescales all the time already played, where Unity changes the rate only from
            // then on.
            float elapsed = (Time.time - m_PlayStartTime) * m_SimulationSpeed;
            if (m_Playing && !m_Loop && elapsed >= m_Duration + m_StartLifetime.constantMax)
            {
                m_Playing = false;
            }
        }
    }
}
