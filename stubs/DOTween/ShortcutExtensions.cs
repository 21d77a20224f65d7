// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (DOTween not available here): tweens on Transform, Camera, Material and LineRenderer, and DOKill.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static Tweener DOColor(this Camera target, Color endValue, float duration)
        {
            return TweenManager.To(target, () => target.backgroundColor, x => target.backgroundColor = x, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return TweenManager.To(target, () => target.orthographicSize, x => target.orthographicSize = x, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return TweenManager.To(target, () => target.color, x => target.color = x, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener DOColor(this LineRenderer target, Color2 startValue, Color2 endValue, float duration)
        {
            return TweenManager.To(target, duration, null, t =>
            {
                Color2 color = TweenPlugins.Lerp(startValue, endValue, t);
                target.startColor = color.ca;
                target.endColor = color.cb;
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.To(target, () => target.position, x => target.position = x, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.To(target, () => target.localPosition, x =>
            {
                target.localPosition = snapping ? new Vector3(MathF.Round(x.x), MathF.Round(x.y), MathF.Round(x.z)) : x;
            }, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return TweenManager.To(target, () => target.localPosition.y, y =>
            {
                Vector3 position = target.localPosition;
                position.y = y;
                target.localPosition = position;
            }, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.To(target, () => target.localScale, x => target.localScale = x, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return TweenManager.To(target, () => target.localScale.y, y =>
            {
                Vector3 scale = target.localScale;
                scale.y = y;
                target.localScale = scale;
            }, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero;
            Vector3 end = Vector3.zero;
            return TweenManager.To(target, duration, () =>
            {
                start = target.rotation.eulerAngles;
                end = QuaternionOptions.EndEulers(start, endValue, mode);
            }, t => target.rotation = Quaternion.Euler(TweenPlugins.Lerp(start, end, t)));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero;
            Vector3 end = Vector3.zero;
            return TweenManager.To(target, duration, () =>
            {
                start = target.localRotation.eulerAngles;
                end = QuaternionOptions.EndEulers(start, endValue, mode);
            }, t => target.localRotation = Quaternion.Euler(TweenPlugins.Lerp(start, end, t)));
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3[] offsets = Vector3ArrayPlugin.Punch(punch, duration, vibrato, elasticity);
            Vector3 start = Vector3.zero;
            Tweener tweener = null;
            tweener = TweenManager.To(target, duration, () => start = target.localPosition,
                t => target.localPosition = start + Vector3ArrayPlugin.Evaluate(tweener, offsets, t), true);
            return tweener;
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3[] offsets = Vector3ArrayPlugin.Punch(punch, duration, vibrato, elasticity);
            Vector3 start = Vector3.zero;
            Tweener tweener = null;
            tweener = TweenManager.To(target, duration, () => start = target.localScale,
                t => target.localScale = start + Vector3ArrayPlugin.Evaluate(tweener, offsets, t), true);
            return tweener;
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3[] offsets = Vector3ArrayPlugin.Punch(punch, duration, vibrato, elasticity);
            Vector3 start = Vector3.zero;
            Tweener tweener = null;
            tweener = TweenManager.To(target, duration, () => start = target.localRotation.eulerAngles,
                t => target.localRotation = Quaternion.Euler(start + Vector3ArrayPlugin.Evaluate(tweener, offsets, t)), true);
            return tweener;
        }

        /// <summary>
        /// snapping is ignored in this stub. In DOTween it rounds the shaken position to whole
        /// numbers.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3[] offsets = Vector3ArrayPlugin.Shake(duration, strength, vibrato, randomness, fadeOut);
            Vector3 start = Vector3.zero;
            Tweener tweener = null;
            tweener = TweenManager.To(target, duration, () => start = target.localPosition,
                t => target.localPosition = start + Vector3ArrayPlugin.Evaluate(tweener, offsets, t), true);
            return tweener;
        }

        /// <summary>
        /// snapping is ignored in this stub, while DOTween rounds the jump position to whole
        /// numbers when it is true.
        /// </summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            Tweener jump = TweenManager.To(target, duration, () => start = target.localPosition, t =>
            {
                // With numJumps below 1 there is no hop, since t * 0 % 1 is always 0. DOTween
                // instead treats a numJumps under 1 as one jump.
                float hop = t * numJumps % 1f;
                float height = t >= 1f ? 0f : jumpPower * 4f * hop * (1f - hop);
                target.localPosition = TweenPlugins.Lerp(start, endValue, t) + Vector3.up * height;
            }).SetEase(Ease.Linear);
            Sequence sequence = DOTween.Sequence().Append(jump);
            sequence.m_Target = target;
            return sequence;
        }
    }
}
