/*
 * Fades a full-screen image in, holds it, and fades it out with DOTween, blocking UI raycasts
 * while it is shown. Both fades are created in one call: the fade-out is delayed by the cover time
 * plus the hold, and its completion callback turns raycast blocking off again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.Core
{
    // A full-screen image that covers the screen, stays while the scene changes behind it, then uncovers.
    public class TransitionManager : SingletonMonoBehaviour<TransitionManager>
    {
        #region Fields

        [SerializeField] private Image m_Cover;
        [SerializeField] private float m_CoverDuration = 0.25f;
        [SerializeField] private float m_UncoverDuration = 0.5f;
        [SerializeField] private float m_DefaultHoldDuration = 0.5f;

        #endregion

        #region Unity Events

        protected override void Awake()
        {
            base.Awake();
            // Starts fully transparent and click-through, so the scene can be used until the first
            // Transition.
            SetAlpha(0f);
            m_Cover.raycastTarget = false;
        }

        #endregion

        #region Transition

        public void Transition()
        {
            Transition(m_DefaultHoldDuration);
        }

        // holdDuration: how long the screen stays covered between covering and uncovering.
        public void Transition(float holdDuration)
        {
            // Killing the image's tweens lets a transition restart mid-way: the old fade-out and
            // its OnComplete are dropped, and the new cover starts from the current alpha. With
            // the defaults the cover ends at 0.25 s and the image is clear again at 0.25 + 0.5 +
            // 0.5 = 1.25 s.
            m_Cover.DOKill();

            m_Cover.raycastTarget = true;

            m_Cover.DOFade(1f, m_CoverDuration).SetEase(Ease.OutSine);
            m_Cover.DOFade(0f, m_UncoverDuration).SetEase(Ease.InSine).SetDelay(m_CoverDuration + holdDuration).OnComplete(Uncovered);
        }

        private void Uncovered()
        {
            m_Cover.raycastTarget = false;
        }

        private void SetAlpha(float alpha)
        {
            Color color = m_Cover.color;
            color.a = alpha;
            m_Cover.color = color;
        }

        #endregion
    }
}
