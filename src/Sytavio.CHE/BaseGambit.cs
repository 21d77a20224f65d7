/*
 * Shared base for gambits: Awake caches the GambitBehaviour and GambitFeedbackIncrementor from the
 * same GameObject, CO_Trigger runs a subclass's Trigger after a delay, and VisualEffect plays the
 * common highlight and activation sound.
 */
using Sytavio.Core;
using Sytavio.Module;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public abstract class BaseGambit : MonoBehaviour
    {
        protected GambitBehaviour m_Gambit;
        protected GambitFeedbackIncrementor m_FeedbackIncrementor;
        public abstract void Trigger();

        protected void Awake()
        {
            m_Gambit = GetComponent<GambitBehaviour>();
            m_FeedbackIncrementor = GetComponent<GambitFeedbackIncrementor>();
        }

        protected IEnumerator CO_Trigger(float delay)
        {
            yield return new WaitForSeconds(delay);
            Trigger();
        }

        protected void VisualEffect()
        {
            m_Gambit.HighlightEffect();
            GambitManager.Instance.PlayGambitActivationSound();
        }
    }
}
