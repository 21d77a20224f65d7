// Stand-in for DOTween's DG.Tweening.Plugins.Core plugins (DOTween not available here): how each value type moves between start and end.
using UnityEngine;

namespace DG.Tweening.Plugins.Core
{
    internal static class TweenPlugins
    {
        internal static float Lerp(float from, float to, float t)
        {
            return from + (to - from) * t;
        }

        internal static Vector2 Lerp(Vector2 from, Vector2 to, float t)
        {
            return Vector2.LerpUnclamped(from, to, t);
        }

        internal static Vector3 Lerp(Vector3 from, Vector3 to, float t)
        {
            return Vector3.LerpUnclamped(from, to, t);
        }

        internal static Color Lerp(Color from, Color to, float t)
        {
            return Color.LerpUnclamped(from, to, t);
        }

        internal static Color2 Lerp(Color2 from, Color2 to, float t)
        {
            return new Color2(Color.LerpUnclamped(from.ca, to.ca, t), Color.LerpUnclamped(from.cb, to.cb, t));
        }
    }
}
