// Stand-in for DOTween's DG.Tweening.Sequence (DOTween not available here): a timeline of nested tweens and intervals driven as one tween.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private List<Tween> m_Children = new List<Tween>();
        private float m_LastInsertTime;
        private float m_Position;

        internal Sequence()
        {
            m_Ease = Ease.Linear;
        }

        internal void Insert(float atPosition, Tween tween)
        {
            TweenManager.Nest(tween, this);
            atPosition += tween.m_Delay;
            tween.m_Delay = 0f;
            if (tween.m_Loops < 0)
            {
                tween.m_Loops = 1;
            }
            tween.m_SequencedPosition = atPosition;
            m_LastInsertTime = atPosition;
            m_Duration = Math.Max(m_Duration, atPosition + tween.FullDuration);
            m_Children.Add(tween);
        }

        internal void AddInterval(float interval)
        {
            m_LastInsertTime = m_Duration;
            m_Duration += interval;
        }

        internal float LastInsertTime
        {
            get { return m_LastInsertTime; }
        }

        internal override void Startup()
        {
            m_Children = m_Children.OrderBy(child => child.m_SequencedPosition).ToList();
        }

        internal override void ApplyValue(int loopOffset, float t)
        {
            float position = Math.Clamp(EaseManager.Evaluate(this, t), 0f, 1f) * m_Duration;
            float from = m_Position;
            m_Position = position;
            int targets = 0;
            int destroyed = 0;
            foreach (Tween child in m_Children)
            {
                if (child.m_Target is UnityEngine.Object)
                {
                    targets++;
                    destroyed += child.IsTargetDestroyed ? 1 : 0;
                }
            }
            if (targets > 0 && destroyed == targets)
            {
                DoKill();
                return;
            }
            if (position >= from)
            {
                for (int i = 0; i < m_Children.Count && m_Active; i++)
                {
                    Tween child = m_Children[i];
                    double local = Math.Min(position - child.m_SequencedPosition, child.FullDuration);
                    if (local < 0.0 || child.m_Complete || (child.m_StartupDone && child.m_Elapsed == local))
                    {
                        continue;
                    }
                    child.Goto(local, false);
                }
            }
            else
            {
                for (int i = m_Children.Count - 1; i >= 0 && m_Active; i--)
                {
                    Tween child = m_Children[i];
                    double local = position - child.m_SequencedPosition;
                    if (!child.m_StartupDone || (!child.m_Complete && child.m_Elapsed == Math.Max(local, 0.0)))
                    {
                        continue;
                    }
                    child.Goto(local, true);
                }
            }
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (Tween child in m_Children)
            {
                child.DoKill();
            }
        }
    }
}
