/*
 * Formats large amounts with one suffix per power of a thousand. The suffix table is built on
 * first use: 5 fixed suffixes plus 26 × 26 two-letter ones, 681 in all. ToHugeMoneyString divides
 * the absolute value by 1000 until it is under 1000 or the table runs out, then prints it with at
 * most the requested number of decimals and puts the sign back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Sytavio.TextHelpers
{
    public static class NumberExtensions
    {
        #region Fields

        // One suffix a power of a thousand: "", K, M, B, T, then aa, ab ... zz.
        private static readonly List<string> s_HugeMoneySuffixes = new List<string>();

        #endregion

        #region Properties

        public static bool HugeMoneySuffixesInitialized => s_HugeMoneySuffixes.Count > 0;

        #endregion

        #region Public Methods

        public static void GenerateHugeMoneySuffixes()
        {
            s_HugeMoneySuffixes.Clear();
            s_HugeMoneySuffixes.AddRange(new[] { "", "K", "M", "B", "T" });
            for (char first = 'a'; first <= 'z'; first++)
            {
                for (char second = 'a'; second <= 'z'; second++)
                {
                    s_HugeMoneySuffixes.Add(new string(new[] { first, second }));
                }
            }
        }

        // 1500 -> "1.5K", 2000000 -> "2M"; decimals is the most digits kept after the point.
        public static string ToHugeMoneyString(this double value, int decimals)
        {
            if (!HugeMoneySuffixesInitialized)
            {
                GenerateHugeMoneySuffixes();
            }

            int group = 0;
            double scaled = Math.Abs(value);
            // e.g. 1234567 with decimals 2 becomes 1234.567 and then 1.234567 in group 2, and
            // prints as 1.23M.
            while (scaled >= 1000d && group < s_HugeMoneySuffixes.Count - 1)
            {
                scaled /= 1000d;
                group++;
            }

            // 999999 would round up to "1000K": carry it to the next suffix.
            int digits = Math.Max(0, decimals);
            // A negative decimals counts as 0. e.g. 999999 with 1 decimal is 999.999 in group 1,
            // which rounds to 1000.0; it moves on to 0.999999 in group 2, which rounds to 1 and
            // prints 1M.
            if (Math.Round(scaled, digits) >= 1000d && group < s_HugeMoneySuffixes.Count - 1)
            {
                scaled /= 1000d;
                group++;
            }

            // One '#' per allowed decimal drops trailing zeros, e.g. 1.50 with decimals 2 prints
            // 1.5. The invariant culture keeps '.' as the separator in every language.
            StringBuilder format = new StringBuilder("0.");
            format.Append('#', digits);
            string number = (value < 0d ? -scaled : scaled).ToString(format.ToString(), CultureInfo.InvariantCulture);
            return number + s_HugeMoneySuffixes[group];
        }

        #endregion
    }
}
