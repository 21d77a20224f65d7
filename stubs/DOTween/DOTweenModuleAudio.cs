// Stand-in for DOTween's DG.Tweening.DOTweenModuleAudio (DOTween not available here): volume fades on an AudioSource.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleAudio
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return TweenManager.To(target, () => target.volume, x => target.volume = x, endValue, duration, TweenPlugins.Lerp);
        }
    }
}
