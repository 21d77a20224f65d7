// Stand-in for Unity's ParticleSystem.MainModule, EmissionModule and ShapeModule (engine not available here): views whose setters
// write back into their particle system, as in Unity.
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxGradient startColor
            {
                get { return m_System.m_StartColor; }
                set { m_System.m_StartColor = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return m_System.m_StartLifetime; }
                set { m_System.m_StartLifetime = value; }
            }

            public float duration
            {
                get { return m_System.m_Duration; }
                // This setter writes even while the system is playing, unlike Unity, which refuses
                // the change and logs a warning until the system has stopped.
                set { m_System.m_Duration = value; }
            }

            public bool loop
            {
                get { return m_System.m_Loop; }
                set { m_System.m_Loop = value; }
            }

            public float simulationSpeed
            {
                get { return m_System.m_SimulationSpeed; }
                set { m_System.m_SimulationSpeed = value; }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get { return m_System.m_EmissionEnabled; }
                set { m_System.m_EmissionEnabled = value; }
            }

            public MinMaxCurve rateOverTime
            {
                get { return m_System.m_RateOverTime; }
                set { m_System.m_RateOverTime = value; }
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem m_System;

            internal ShapeModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float radius
            {
                get { return m_System.m_ShapeRadius; }
                set { m_System.m_ShapeRadius = value; }
            }
        }
    }
}
