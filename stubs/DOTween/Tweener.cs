// Stand-in for DOTween's DG.Tweening.Tweener (DOTween not available here): a tween of one value, read at startup and written each step.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        private readonly Action m_OnStartup;
        private readonly Action<float> m_OnApply;
        private readonly bool m_EasesItself;

        internal Tweener(float duration, Action onStartup, Action<float> onApply, bool easesItself = false)
        {
            m_Duration = duration;
            m_OnStartup = onStartup;
            m_OnApply = onApply;
            m_EasesItself = easesItself;
        }

        internal override void Startup()
        {
            m_OnStartup?.Invoke();
        }

        internal override void ApplyValue(int loopOffset, float t)
        {
            if (IsTargetDestroyed)
            {
                return;
            }
            m_OnApply(loopOffset + (m_EasesItself ? t : EaseManager.Evaluate(this, t)));
        }
    }
}
