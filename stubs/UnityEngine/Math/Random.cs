// Stand-in for Unity's UnityEngine.Random (engine not available here): seeded xorshift128 generator, same seed gives the same sequence.
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            [SerializeField] private uint m_S0;
            [SerializeField] private uint m_S1;
            [SerializeField] private uint m_S2;
            [SerializeField] private uint m_S3;

            internal State(uint a, uint b, uint c, uint d)
            {
                m_S0 = a;
                m_S1 = b;
                m_S2 = c;
                m_S3 = d;
            }

            internal uint Next()
            {
                uint t = m_S0 ^ (m_S0 << 11);
                m_S0 = m_S1;
                m_S1 = m_S2;
                m_S2 = m_S3;
                m_S3 = m_S3 ^ (m_S3 >> 19) ^ t ^ (t >> 8);
                return m_S3;
            }
        }

        /// <summary>
        /// Every run starts from the same fixed seed here, so values repeat between runs until
        /// InitState is called; Unity seeds its generator differently at each start.
        /// </summary>
        private static State s_State = Seed(0);

        public static State state
        {
            get { return s_State; }
            set { s_State = value; }
        }

        public static void InitState(int seed)
        {
            s_State = Seed(seed);
        }

        private static State Seed(int seed)
        {
            unchecked
            {
                uint a = (uint)seed;
                uint b = a * 1812433253u + 1u;
                uint c = b * 1812433253u + 1u;
                uint d = c * 1812433253u + 1u;
                return new State(a, b, c, d);
            }
        }

        private static uint NextUInt()
        {
            return s_State.Next();
        }

        public static float value
        {
            get { return (NextUInt() & 0x7FFFFF) / 8388607f; }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            if (maxExclusive > minInclusive)
            {
                return minInclusive + (int)(NextUInt() % (uint)(maxExclusive - minInclusive));
            }
            return minInclusive - (int)(NextUInt() % (uint)(minInclusive - maxExclusive));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * Mathf.PI * 2f;
                float radius = (float)Math.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = value * Mathf.PI * 2f;
                float circle = (float)Math.Sqrt(1f - z * z);
                float radius = Mathf.Pow(value, 1f / 3f);
                return new Vector3(Mathf.Cos(angle) * circle, Mathf.Sin(angle) * circle, z) * radius;
            }
        }
    }
}
