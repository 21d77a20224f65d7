namespace Sytavio.Core
{
    public static class FloatExtensions
    {
        #region Public Methods

        // Maps value from [from1, to1] onto [from2, to2], e.g. a 0..1 volume onto -80..20 dB.
        public static float Remap(this float value, float from1, float to1, float from2, float to2)
        {
            return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
        }

        #endregion
    }
}
