/*
 * Seeded pseudo-random generator that steps a 32-bit state by multiplying it by one constant and
 * reducing modulo another, so a given seed always yields the same sequence. Value advances the
 * state and scales it to a float between 0 and 1. Both Range overloads are built on Value, and
 * Seed and Current expose the starting and latest state.
 */
using UnityEngine;

namespace Sytavio.SeededRandom
{
    public sealed class LehmerRandom
    {
        private const uint RNG_NP1 = 279470273u;
        private const uint RNG_NP2 = 0b11111111111111111111111111111011;

        private readonly uint m_Seed;
        private uint m_Current;

        public LehmerRandom(uint seed)
        {
            m_Seed = seed;
            // A seed of 0 stays 0 after every step, so Value then always returns 0.
            m_Current = seed;
        }

        public static LehmerRandom FromTime()
        {
            // Only the low 32 bits of the tick count survive the cast.
            return new LehmerRandom((uint)System.DateTime.Now.Ticks);
        }

        // -----------------------
        // Core Random
        // -----------------------
        public float Value
        {
            get
            {
                m_Current = NextUInt();
                // Both operands are converted to float. States near the top of the range round to
                // the same float as the divisor, so the result can be exactly 1.
                return m_Current / (float)0xFFFFFFFF;
            }
        }

        public int Range(int min, int max)
        {
            // Example: Range(0, 6) with Value 0.5 gives 0 + floor(3.0) = 3. A Value of exactly 1
            // returns max itself.
            return min + Mathf.FloorToInt(Value * (max - min));
        }

        public float Range(float min, float max)
        {
            return min + Value * (max - min);
        }

        private uint NextUInt()
        {
            // In C#'s default unchecked context the product wraps modulo 2^32 before the remainder
            // is taken. The result is always below RNG_NP2.
            return (m_Current * RNG_NP1) % RNG_NP2;
        }

        // -----------------------
        // Debug helpers
        // -----------------------
        public uint Seed => m_Seed;
        public uint Current => m_Current;
    }
}
