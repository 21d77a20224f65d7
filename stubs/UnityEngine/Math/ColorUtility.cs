// Stand-in for Unity's UnityEngine.ColorUtility (engine not available here): colours as HTML hex strings.
using System;

namespace UnityEngine
{
    public static class ColorUtility
    {
        public static string ToHtmlStringRGB(Color color)
        {
            return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2");
        }

        private static int ToByte(float value)
        {
            return (int)Math.Round(Mathf.Clamp01(value) * 255f);
        }
    }
}
