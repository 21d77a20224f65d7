// Stand-in for Unity's UnityEngine.Gradient (engine not available here): colour and alpha keys blended linearly by time.
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        [SerializeField] private GradientColorKey[] m_ColorKeys;
        [SerializeField] private GradientAlphaKey[] m_AlphaKeys;

        public Gradient()
        {
            m_ColorKeys = new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
            m_AlphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        }

        /// <summary>
        /// This has no setter here, unlike Unity's colorKeys, and blending below is always linear,
        /// with nothing like Unity's Fixed mode that steps between keys.
        /// </summary>
        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
        }

        public Color Evaluate(float time)
        {
            Color color = EvaluateColor(time);
            color.a = EvaluateAlpha(time);
            return color;
        }

        private Color EvaluateColor(float time)
        {
            if (m_ColorKeys.Length == 0)
            {
                return Color.white;
            }
            if (time <= m_ColorKeys[0].time)
            {
                return m_ColorKeys[0].color;
            }
            for (int i = 1; i < m_ColorKeys.Length; i++)
            {
                if (time <= m_ColorKeys[i].time)
                {
                    GradientColorKey k0 = m_ColorKeys[i - 1];
                    GradientColorKey k1 = m_ColorKeys[i];
                    return Color.Lerp(k0.color, k1.color, Mathf.InverseLerp(k0.time, k1.time, time));
                }
            }
            return m_ColorKeys[m_ColorKeys.Length - 1].color;
        }

        private float EvaluateAlpha(float time)
        {
            if (m_AlphaKeys.Length == 0)
            {
                return 1f;
            }
            if (time <= m_AlphaKeys[0].time)
            {
                return m_AlphaKeys[0].alpha;
            }
            for (int i = 1; i < m_AlphaKeys.Length; i++)
            {
                if (time <= m_AlphaKeys[i].time)
                {
                    GradientAlphaKey k0 = m_AlphaKeys[i - 1];
                    GradientAlphaKey k1 = m_AlphaKeys[i];
                    return Mathf.Lerp(k0.alpha, k1.alpha, Mathf.InverseLerp(k0.time, k1.time, time));
                }
            }
            return m_AlphaKeys[m_AlphaKeys.Length - 1].alpha;
        }
    }
}
