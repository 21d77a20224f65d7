// Stand-in for DOTween's DG.Tweening.Plugins.Options.QuaternionOptions (DOTween not available here): the euler angles a rotation tween ends at, by RotateMode.
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    internal static class QuaternionOptions
    {
        internal static Vector3 EndEulers(Vector3 start, Vector3 end, RotateMode mode)
        {
            if (mode == RotateMode.FastBeyond360)
            {
                return end;
            }
            return new Vector3(Shortest(start.x, end.x), Shortest(start.y, end.y), Shortest(start.z, end.z));
        }

        private static float Shortest(float start, float end)
        {
            end %= 360f;
            while (end - start > 180f)
            {
                end -= 360f;
            }
            while (end - start < -180f)
            {
                end += 360f;
            }
            return end;
        }
    }
}
