// Stand-in for Unity's ParticleSystem.MinMaxCurve and ParticleSystem.MinMaxGradient (engine not available here): constant values
// and constant pairs.
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        public struct MinMaxCurve
        {
            private float m_ConstantMin;
            private float m_ConstantMax;

            /// <summary>
            /// This stub keeps no curve mode, so the constructors only store values, while Unity's
            /// also record Constant or TwoConstants as the mode.
            /// </summary>
            public MinMaxCurve(float constant)
            {
                m_ConstantMin = constant;
                m_ConstantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                m_ConstantMin = min;
                m_ConstantMax = max;
            }

            public float constant
            {
                get { return m_ConstantMax; }
                set { m_ConstantMax = value; }
            }

            public float constantMin
            {
                get { return m_ConstantMin; }
                set { m_ConstantMin = value; }
            }

            public float constantMax
            {
                get { return m_ConstantMax; }
                set { m_ConstantMax = value; }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct MinMaxGradient
        {
            private Color m_ColorMin;
            private Color m_ColorMax;

            /// <summary>
            /// In the same way, no gradient mode is kept here, while Unity's constructors record
            /// Color or TwoColors.
            /// </summary>
            public MinMaxGradient(Color color)
            {
                m_ColorMin = color;
                m_ColorMax = color;
            }

            public MinMaxGradient(Color min, Color max)
            {
                m_ColorMin = min;
                m_ColorMax = max;
            }

            public Color color
            {
                get { return m_ColorMax; }
                set { m_ColorMax = value; }
            }

            public Color colorMin
            {
                get { return m_ColorMin; }
                set { m_ColorMin = value; }
            }

            public Color colorMax
            {
                get { return m_ColorMax; }
                set { m_ColorMax = value; }
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }
    }
}
