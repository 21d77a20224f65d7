// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions (DOTween not available here): the chainable settings of tweens and the building of sequences.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            t.m_Curve = null;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            t.m_Overshoot = overshoot;
            return t.SetEase(ease);
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.m_Curve = animCurve;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // Loops are stored as given; DOTween turns 0 into 1 and any value below -1 into -1.
            t.m_Loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_LoopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.m_IsIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
        {
            // updateType is ignored here; DOTween uses it to run the tween in the normal, late,
            // fixed or manual update.
            return t.SetUpdate(isIndependentUpdate);
        }

        public static T SetId<T>(this T t, object objectId) where T : Tween
        {
            t.m_Id = objectId;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.m_Target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(s.m_Duration, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Insert(s.LastInsertTime, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }
    }
}
