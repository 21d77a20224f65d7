/*
 * Moves a tentacle's end between hidden and visible anchor points with a 0.3-second OutBack tween,
 * killing any running tween first so Show and Hide can interrupt each other; ChangeMaterial swaps
 * the LineRenderer's material.
 */
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class PiecesTentacles : MonoBehaviour
    {
        [SerializeField] private Transform m_HiddenPosition;
        [SerializeField] private Transform m_VisiblePosition;
        [SerializeField] private Transform m_EndOfTentacle;
        [SerializeField] private LineRenderer m_LineRenderer;

        public void Show()
        {
            m_EndOfTentacle.DOKill();
            m_EndOfTentacle.DOLocalMove(m_VisiblePosition.localPosition, 0.3f).SetEase(Ease.OutBack);
        }
        public void Hide()
        {

            m_EndOfTentacle.DOKill();
            m_EndOfTentacle.DOLocalMove(m_HiddenPosition.localPosition, 0.3f).SetEase(Ease.OutBack);
        }

        public void ChangeMaterial(Material mat)
        {
            m_LineRenderer.material = mat;
        }
    }
}
