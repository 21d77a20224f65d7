/*
 * Lets two stacked canvases, boss and progression, trade which one draws in front, and nudges one
 * of them 10 units down while the pointer hovers. SwitchInformation swaps the two sorting orders,
 * flips m_BossVisible and replays the hover nudge. FeedbackMouseEnter and FeedbackMouseExit tween
 * the nudged canvas out and back. m_AsShownFallingAnimation records whether the nudge is applied,
 * so enter and exit only act in turn. Both pick the canvas from m_BossVisible: when it is false
 * the boss canvas moves, and when it is true the progression canvas moves.
 */
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ShopContainerProgressionBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Canvas m_CanvasBoss;

        [SerializeField]
        private Canvas m_CanvasProgression;
        [SerializeField]
        private Transform m_TransformCanvasBoss;
        [SerializeField]
        private Transform m_TransformCanvasProgression;

        /// <summary>
        /// With the defaults, the canvas given m_SortingOrder_1 (10) draws behind the one given
        /// m_SortingOrder_2 (13), because a higher canvas sorting order draws in front.
        /// </summary>
        [SerializeField]
        private int m_SortingOrder_1 = 10;
        [SerializeField]
        private int m_SortingOrder_2 = 13;

        private bool m_BossVisible = true;
        private bool m_AsShownFallingAnimation = true;

        public void SwitchInformation()
        {
            // Cleared first so the FeedbackMouseEnter call at the end passes its guard and nudges
            // the canvas that just received m_SortingOrder_1.
            m_AsShownFallingAnimation = false;
            
            Module.Audio.AudioManager.Play(Audio.AudioEvents.UI_Toggle, pitch: Random.Range(0.9f, 1.2f));

            // Running tweens are killed so they cannot pull the canvases away from the zero
            // positions set below.
            m_TransformCanvasBoss.DOKill();
            m_TransformCanvasProgression.DOKill();

            if (m_BossVisible)
            {
                m_CanvasBoss.sortingOrder = m_SortingOrder_1;
                m_CanvasProgression.sortingOrder = m_SortingOrder_2;
            }
            else
            {
                m_CanvasBoss.sortingOrder = m_SortingOrder_2;
                m_CanvasProgression.sortingOrder = m_SortingOrder_1;
            }

            m_BossVisible = !m_BossVisible;

            m_TransformCanvasBoss.localPosition = Vector3.zero;
            m_TransformCanvasProgression.localPosition = Vector3.zero;
            FeedbackMouseEnter();
        }

        public void FeedbackMouseEnter()
        {
            // Enter does nothing while the nudge is already applied, so repeated enter events do
            // not restart the tween.
            if (m_AsShownFallingAnimation)
            {
                return;
            }
            if (!m_BossVisible)
            {
                m_TransformCanvasBoss.DOKill();
                m_TransformCanvasProgression.DOKill();
                
                // Moves 10 local units down over 0.4 s with an overshoot, while the other canvas
                // is snapped back to its rest position.
                m_TransformCanvasBoss.DOLocalMove(-Vector3.up * 10f, 0.4f).SetEase(Ease.OutBack);
                m_TransformCanvasProgression.localPosition = Vector3.zero;
            }
            else
            {
                m_TransformCanvasBoss.DOKill();
                m_TransformCanvasProgression.DOKill();

                m_TransformCanvasProgression.DOLocalMove(-Vector3.up * 10f, 0.4f).SetEase(Ease.OutBack);
                m_TransformCanvasBoss.localPosition = Vector3.zero;
                
            }
            m_AsShownFallingAnimation = true;
        }
        
        public void FeedbackMouseExit()
        {
            // Exit only acts after an enter has applied the nudge.
            if (!m_AsShownFallingAnimation)
            {
                return;
            }
            if (!m_BossVisible)
            {
                m_TransformCanvasBoss.DOKill();
                m_TransformCanvasProgression.DOKill();
                
                m_TransformCanvasBoss.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutBack);
                m_TransformCanvasProgression.localPosition = Vector3.zero;
            }
            else
            {
                m_TransformCanvasBoss.DOKill();
                m_TransformCanvasProgression.DOKill();
                
                m_TransformCanvasProgression.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutBack);
                m_TransformCanvasBoss.localPosition = Vector3.zero;
            }
            m_AsShownFallingAnimation = false;
        }
    }
}
