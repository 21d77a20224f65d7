// Stand-in for DOTween's DG.Tweening.Tween (DOTween not available here): delay, loops, easing, callbacks and kill over simulated time.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal object m_Id;
        internal object m_Target;
        internal TweenCallback m_OnStepComplete;
        internal float m_Duration;
        internal float m_Delay;
        internal int m_Loops = 1;
        internal LoopType m_LoopType = LoopType.Restart;
        internal Ease m_Ease = Ease.OutQuad;
        internal float m_Overshoot = 1.70158f;
        internal AnimationCurve m_Curve;
        internal bool m_IsIndependentUpdate;
        internal bool m_Active = true;
        internal bool m_Playing = true;
        internal Sequence m_Sequence;
        internal float m_SequencedPosition;
        internal bool m_StartupDone;
        internal bool m_Complete;
        internal double m_Elapsed;

        private float m_DelayElapsed;
        private bool m_DelayComplete;
        private int m_CompletedLoops;

        internal float FullDuration
        {
            get { return m_Loops < 0 ? float.PositiveInfinity : m_Duration * m_Loops; }
        }

        internal bool IsTargetDestroyed
        {
            get { return m_Target is UnityEngine.Object obj && obj == null; }
        }

        internal abstract void Startup();

        internal abstract void ApplyValue(int loopOffset, float t);

        internal void Update(float deltaTime)
        {
            if (!m_DelayComplete)
            {
                m_DelayElapsed += deltaTime;
                if (m_DelayElapsed < m_Delay)
                {
                    return;
                }
                deltaTime = m_DelayElapsed - m_Delay;
                m_DelayComplete = true;
            }
            Goto(m_Elapsed + deltaTime, false);
        }

        internal void Goto(double time, bool backwards)
        {
            if (!m_StartupDone)
            {
                m_StartupDone = true;
                Startup();
            }
            double full = FullDuration;
            if (backwards)
            {
                if (time >= full)
                {
                    return;
                }
                time = Math.Max(time, 0.0);
                m_Complete = false;
                m_CompletedLoops = m_Duration > 0f ? (int)Math.Floor(time / m_Duration) : 0;
                m_Elapsed = time;
                Apply(m_CompletedLoops, m_Duration > 0f ? (float)(time / m_Duration - m_CompletedLoops) : 0f);
                return;
            }
            if (m_Complete)
            {
                return;
            }
            m_Elapsed = time;
            int loops;
            float t = 0f;
            if (m_Duration <= 0f)
            {
                loops = m_Loops < 0 ? m_CompletedLoops + 1 : m_Loops;
            }
            else if (time >= full)
            {
                loops = m_Loops;
            }
            else
            {
                loops = (int)Math.Floor(time / m_Duration);
                t = (float)(time / m_Duration - loops);
            }
            while (m_CompletedLoops < loops)
            {
                Apply(m_CompletedLoops, 1f);
                m_CompletedLoops++;
                TweenManager.Invoke(m_OnStepComplete);
                if (!m_Active)
                {
                    return;
                }
                if (m_Loops >= 0 && m_CompletedLoops >= m_Loops)
                {
                    m_Complete = true;
                    TweenManager.Invoke(onComplete);
                    if (m_Active && m_Sequence == null)
                    {
                        DoKill();
                    }
                    return;
                }
                Apply(m_CompletedLoops, 0f);
            }
            Apply(m_CompletedLoops, t);
        }

        internal void DoComplete()
        {
            if (m_Loops >= 0 && !m_Complete)
            {
                m_DelayComplete = true;
                Goto(FullDuration, false);
            }
        }

        internal virtual void DoKill()
        {
            m_Active = false;
            m_Playing = false;
        }

        private void Apply(int loop, float t)
        {
            if (m_LoopType == LoopType.Yoyo && (loop & 1) == 1)
            {
                t = 1f - t;
            }
            ApplyValue(m_LoopType == LoopType.Incremental ? loop : 0, t);
        }
    }
}
