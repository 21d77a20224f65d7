// Stand-in for DOTween's DG.Tweening.Core.TweenManager (DOTween not available here): the live tweens, advanced once a frame by EngineLoop.OnFrame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        private static List<Tween> s_Tweens = new List<Tween>();
        private static bool s_Registered;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!s_Registered)
            {
                EngineLoop.OnFrame += Update;
                s_Registered = true;
            }
            s_Tweens.Add(tween);
            return tween;
        }

        internal static Tweener To(object target, float duration, Action onStartup, Action<float> onApply, bool easesItself = false)
        {
            Tweener tweener = new Tweener(duration, onStartup, onApply, easesItself);
            tweener.m_Target = target;
            return Add(tweener);
        }

        internal static Tweener To<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            return To(target, duration, () => start = getter(), t => setter(lerp(start, endValue, t)));
        }

        internal static Tweener ToAlpha(object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            float start = 0f;
            return To(target, duration, () => start = getter().a, t =>
            {
                Color color = getter();
                color.a = start + (endValue - start) * t;
                setter(color);
            });
        }

        internal static void Nest(Tween tween, Sequence sequence)
        {
            tween.m_Sequence = sequence;
        }

        internal static int Kill(object targetOrId, bool complete)
        {
            if (targetOrId == null)
            {
                return 0;
            }
            int killed = 0;
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (!tween.m_Active || tween.m_Sequence != null)
                {
                    continue;
                }
                bool sameId = ReferenceEquals(tween.m_Id, targetOrId) || (!(targetOrId is UnityEngine.Object) && targetOrId.Equals(tween.m_Id));
                if (!sameId && !ReferenceEquals(tween.m_Target, targetOrId))
                {
                    continue;
                }
                Kill(tween, complete);
                killed++;
            }
            return killed;
        }

        internal static void Kill(Tween tween, bool complete)
        {
            if (!tween.m_Active || tween.m_Sequence != null)
            {
                return;
            }
            if (complete)
            {
                tween.DoComplete();
            }
            tween.DoKill();
        }

        internal static void Clear()
        {
            foreach (Tween tween in s_Tweens)
            {
                tween.DoKill();
            }
            s_Tweens = new List<Tween>();
            if (s_Registered)
            {
                EngineLoop.OnFrame -= Update;
                s_Registered = false;
            }
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e);
            }
        }

        private static void Update()
        {
            // Only Unity's delta times drive tweens in this stub. DOTween's global
            // DOTween.timeScale is not applied.
            float deltaTime = Time.deltaTime;
            float unscaledDeltaTime = Time.unscaledDeltaTime;
            List<Tween> tweens = s_Tweens;
            int count = tweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tween tween = tweens[i];
                if (!tween.m_Active || !tween.m_Playing || tween.m_Sequence != null)
                {
                    continue;
                }
                if (tween.IsTargetDestroyed)
                {
                    tween.DoKill();
                    continue;
                }
                float step = tween.m_IsIndependentUpdate ? unscaledDeltaTime : deltaTime;
                if (step <= 0f)
                {
                    continue;
                }
                try
                {
                    tween.Update(step);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween's target or setter failed, the tween was killed: " + e);
                    tween.DoKill();
                }
            }
            tweens.RemoveAll(tween => !tween.m_Active || tween.m_Sequence != null);
        }
    }
}
