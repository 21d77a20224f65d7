/*
 * Animates one message part: Initialize snaps it to the start position and makes it fully
 * transparent, and Appear then slides it to the end position over 0.65 s while fading it in over
 * 0.4 s, both after the given delay.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class TutorialMessageApparition : MonoBehaviour
    {
        [SerializeField] private Transform m_StartPlace;
        [SerializeField] private Transform m_EndPlace;
        [SerializeField] private Transform m_Message;
        [SerializeField] private CanvasGroup m_Group;

        public void Initialize()
        {
            m_Message.DOKill();
            m_Group.DOKill();
            m_Group.alpha = 0f;
            m_Message.localPosition = m_StartPlace.localPosition;
        }

        public void Appear(float delay)
        {
            m_Message.DOKill();
            m_Group.DOKill();
            m_Message.DOLocalMove(m_EndPlace.localPosition, .65f).SetDelay(delay);
            m_Group.DOFade(1, .4f).SetDelay(delay);
        }
    }
}
