using System.Globalization;

namespace Sytavio.Module.CSV
{
    // The CSV cells are written with a '.' decimal point whatever the player's language.
    public static class StringExtensions
    {
        #region Public Methods

        public static float ToFloat(this string value)
        {
            return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static double ToDouble(this string value)
        {
            return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static decimal ToDecimal(this string value)
        {
            return decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static int ToInt(this string value)
        {
            return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        // "true"/"false" in any case, or a number (non-zero is true).
        public static bool ToBool(this string value)
        {
            if (bool.TryParse(value.Trim(), out bool result))
            {
                return result;
            }
            return value.ToInt() != 0;
        }

        #endregion
    }
}
