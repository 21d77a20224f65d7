// Stand-in for DOTween's DG.Tweening.DOTweenModuleSprite (DOTween not available here): colour and fade tweens on a SpriteRenderer.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return TweenManager.To(target, () => target.color, x => target.color = x, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return TweenManager.ToAlpha(target, () => target.color, x => target.color = x, endValue, duration);
        }
    }
}
