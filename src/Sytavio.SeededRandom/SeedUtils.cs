/*
 * Folds any number of values into one 32-bit seed with FNV-1a-style mixing, so the same ints,
 * uints and strings in the same order always give the same seed. Strings go through a fixed
 * per-character hash rather than GetHashCode. Any other type falls back to its own GetHashCode.
 */
namespace Sytavio.SeededRandom
{
    public static class SeedUtils
    {
        public static uint Hash(params object[] values)
        {
            // With no arguments, the loop is skipped and this starting value is returned
            // unchanged.
            uint hash = 2166136261;

            for (int i = 0; i < values.Length; i++)
            {
                // An int is reinterpreted bit for bit, so -1 becomes 0xFFFFFFFF. Boxed values of
                // other types, enums included, use GetHashCode, and a null element throws there.
                uint h = values[i] switch
                {
                    int v => (uint)v,
                    uint v => v,
                    string s => StableStringHash(s),
                    _ => (uint)values[i].GetHashCode()
                };

                // Because each value is XORed in and then multiplied, earlier values are scrambled
                // before later ones arrive, so swapping two arguments generally changes the
                // result.
                hash ^= h;
                hash *= 16777619;
            }

            return hash;
        }

        private static uint StableStringHash(string str)
        {
            uint hash = 2166136261;
            foreach (char c in str)
            {
                // Each UTF-16 char is mixed in as a whole 16-bit value, not byte by byte.
                hash ^= c;
                hash *= 16777619;
            }
            return hash;
        }
    }
}
