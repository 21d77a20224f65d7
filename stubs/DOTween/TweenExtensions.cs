// Stand-in for DOTween's DG.Tweening.TweenExtensions (DOTween not available here): controlling and querying a tween.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            TweenManager.Kill(t, complete);
        }

        /// <summary>
        /// A null tween throws here, unlike DOTween, which logs and returns it.
        /// </summary>
        public static T Pause<T>(this T t) where T : Tween
        {
            t.m_Playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.m_Playing = true;
            return t;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.m_Active;
        }
    }
}
