// Stand-in for DOTween's DG.Tweening.DOTweenModuleUI (DOTween not available here): tweens on Image, CanvasGroup, RectTransform and Outline.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return TweenManager.To(target, () => target.color, x => target.color = x, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return TweenManager.ToAlpha(target, () => target.color, x => target.color = x, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return TweenManager.To(target, () => target.fillAmount, x => target.fillAmount = x, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return TweenManager.To(target, () => target.alpha, x => target.alpha = x, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener DOColor(this Outline target, Color endValue, float duration)
        {
            return TweenManager.To(target, () => target.effectColor, x => target.effectColor = x, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return TweenManager.To(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return TweenManager.To(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 position = target.anchoredPosition;
                position.x = x;
                target.anchoredPosition = position;
            }, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return TweenManager.To(target, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration, TweenPlugins.Lerp);
        }
    }
}
