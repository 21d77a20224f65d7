// Stand-in for DOTween's DG.Tweening.Plugins.Vector3ArrayPlugin (DOTween not available here): punch and shake paths of offsets that decay back to zero.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    internal static class Vector3ArrayPlugin
    {
        internal static Vector3[] Punch(Vector3 punch, float duration, int vibrato, float elasticity)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            Vector3[] offsets = new Vector3[count];
            for (int i = 0; i < count - 1; i++)
            {
                float strength = (float)(count - 1 - i) / (count - 1);
                offsets[i] = (i & 1) == 0 ? punch * strength : -punch * (strength * elasticity);
            }
            return offsets;
        }

        internal static Vector3[] Shake(float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            Vector3[] offsets = new Vector3[count];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 0; i < count - 1; i++)
            {
                if (i > 0)
                {
                    angle = angle - 180f + UnityEngine.Random.Range(-randomness, randomness);
                }
                float length = fadeOut ? strength * (count - 1 - i) / (count - 1) : strength;
                float radians = angle * (float)(Math.PI / 180.0);
                offsets[i] = new Vector3(MathF.Cos(radians) * length, MathF.Sin(radians) * length, 0f);
            }
            return offsets;
        }

        internal static Vector3 Evaluate(Tween tween, Vector3[] offsets, float t)
        {
            float segments = t * offsets.Length;
            int index = Math.Min((int)segments, offsets.Length - 1);
            Vector3 from = index == 0 ? Vector3.zero : offsets[index - 1];
            return Vector3.LerpUnclamped(from, offsets[index], EaseManager.Evaluate(tween, segments - index));
        }
    }
}
