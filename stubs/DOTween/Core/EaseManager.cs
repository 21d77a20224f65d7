// Stand-in for DOTween's EaseManager (DOTween not available here): the easing functions, 0..1 to eased progress.
using System;

namespace DG.Tweening.Core
{
    internal static class EaseManager
    {
        private const float PiOver2 = (float)(Math.PI / 2);
        private const float TwoPi = (float)(Math.PI * 2);

        internal static float Evaluate(Tween tween, float t)
        {
            if (tween.m_Curve != null)
            {
                return tween.m_Curve.Evaluate(t);
            }
            return Evaluate(tween.m_Ease, t, tween.m_Overshoot);
        }

        /// <summary>
        /// Takes progress already normalized to 0..1, while DOTween's own EaseManager.Evaluate
        /// takes elapsed time and duration.
        /// </summary>
        internal static float Evaluate(Ease ease, float t, float overshoot)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - MathF.Cos(t * PiOver2);
                case Ease.OutSine:
                    return MathF.Sin(t * PiOver2);
                case Ease.InOutSine:
                    return -0.5f * (MathF.Cos(MathF.PI * t) - 1f);
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return 1f + Pow(t - 1f, 3);
                case Ease.InOutQuart:
                    return t < 0.5f ? 8f * Pow(t, 4) : 1f - 8f * Pow(t - 1f, 4);
                case Ease.InExpo:
                    return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
                case Ease.OutElastic:
                    return Elastic(t, overshoot, 0.3f);
                case Ease.InBack:
                    return t * t * ((overshoot + 1f) * t - overshoot);
                case Ease.OutBack:
                    return (t - 1f) * (t - 1f) * ((overshoot + 1f) * (t - 1f) + overshoot) + 1f;
                case Ease.InOutBack:
                    float s = overshoot * 1.525f;
                    if (t < 0.5f)
                    {
                        return 2f * t * t * ((s + 1f) * 2f * t - s);
                    }
                    float u = 2f * t - 2f;
                    return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
                case Ease.InFlash:
                    return Flash(t * t, overshoot);
                case Ease.OutFlash:
                    return Flash(1f - (1f - t) * (1f - t), overshoot);
            }
            return t;
        }

        private static float Pow(float value, int power)
        {
            float result = 1f;
            for (int i = 0; i < power; i++)
            {
                result *= value;
            }
            return result;
        }

        /// <summary>
        /// The period is always 0.3 of the normalized time here. DOTween accepts a period through
        /// SetEase and uses 0.3 of the duration only when that period is 0.
        /// </summary>
        private static float Elastic(float t, float amplitude, float period)
        {
            if (t <= 0f || t >= 1f)
            {
                return t <= 0f ? 0f : 1f;
            }
            float shift;
            if (amplitude < 1f)
            {
                amplitude = 1f;
                shift = period / 4f;
            }
            else
            {
                shift = period / TwoPi * MathF.Asin(1f / amplitude);
            }
            return amplitude * MathF.Pow(2f, -10f * t) * MathF.Sin((t - shift) * TwoPi / period) + 1f;
        }

        private static float Flash(float t, float flashes)
        {
            int steps = 2 * Math.Max(1, (int)MathF.Round(flashes)) - 1;
            float u = t * steps;
            float phase = u % 2f;
            return t >= 1f ? 1f : (phase <= 1f ? phase : 2f - phase);
        }
    }
}
