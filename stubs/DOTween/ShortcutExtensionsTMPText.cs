// Stand-in for DOTween Pro's DG.Tweening.ShortcutExtensionsTMPText (DOTween not available here): colour and fade tweens on TextMesh Pro texts.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOColor(this TMP_Text target, Color endValue, float duration)
        {
            return TweenManager.To(target, () => target.color, x => target.color = x, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return TweenManager.ToAlpha(target, () => target.color, x => target.color = x, endValue, duration);
        }
    }
}
