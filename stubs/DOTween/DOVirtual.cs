// Stand-in for DOTween's DG.Tweening.DOVirtual (DOTween not available here): tweens of a bare value and delayed calls.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;

namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return TweenManager.To(null, duration, null, t => onVirtualUpdate(TweenPlugins.Lerp(from, to, t)));
        }

        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.AddInterval(delay);
            sequence.m_OnStepComplete = callback;
            sequence.m_IsIndependentUpdate = ignoreTimeScale;
            return sequence;
        }
    }
}
