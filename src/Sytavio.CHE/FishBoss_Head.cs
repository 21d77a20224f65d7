/*
 * Awake stores the rest pose. Crunch kills any bite still running, snaps the head back to that
 * pose and builds one sequence of m_BiteCount bites, each opening with rotation and scale
 * together, closing, then punching along m_BitePunch. OnDestroy kills the sequence so it does not
 * outlive the head.
 */
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    // The fish boss's head: Crunch plays its bite, the head rearing open then snapping shut a few times.
    public class FishBoss_Head : MonoBehaviour
    {
        #region FIELDS

        [Header("CRUNCH SETTINGS")]
        [SerializeField] private int m_BiteCount = 2;
        [SerializeField] private float m_OpenAngle = 12.0f;
        [SerializeField] private float m_OpenScale = 1.1f;
        [SerializeField] private float m_OpenDuration = 0.25f;
        [SerializeField] private float m_CloseDuration = 0.08f;
        [SerializeField] private float m_SnapDuration = 0.2f;
        [SerializeField] private Vector3 m_BitePunch = new Vector3(0.0f, -0.15f, 0.0f);

        private Vector3 m_DefaultLocalScale;
        private Vector3 m_DefaultLocalRotation;
        private Sequence m_CrunchSequence;

        #endregion

        #region METHODS - MONOBEHAVIOUR

        private void Awake()
        {
            m_DefaultLocalScale = transform.localScale;
            m_DefaultLocalRotation = transform.localEulerAngles;
        }

        private void OnDestroy()
        {
            if (m_CrunchSequence != null)
            {
                m_CrunchSequence.Kill();
            }
        }

        #endregion

        #region METHODS - CRUNCH

        public void Crunch()
        {
            if (m_CrunchSequence != null)
            {
                m_CrunchSequence.Kill();
            }

            // Resetting here makes an interrupted bite start again from the rest pose instead of a
            // half-open one.
            transform.DOKill();
            transform.localScale = m_DefaultLocalScale;
            transform.localRotation = Quaternion.Euler(m_DefaultLocalRotation);

            m_CrunchSequence = DOTween.Sequence();

            // With the defaults one bite lasts 0.25 + 0.08 + 0.2 = 0.53 seconds, so two bites take
            // about 1.06 seconds.
            for (int i = 0; i < m_BiteCount; i++)
            {
                m_CrunchSequence.Append(transform.DOLocalRotate(m_DefaultLocalRotation + Vector3.forward * m_OpenAngle, m_OpenDuration)
                    .SetEase(Ease.OutQuad));
                // Join runs the scale alongside the rotation just appended, not after it.
                m_CrunchSequence.Join(transform.DOScale(m_DefaultLocalScale * m_OpenScale, m_OpenDuration).SetEase(Ease.OutQuad));

                m_CrunchSequence.Append(transform.DOLocalRotate(m_DefaultLocalRotation, m_CloseDuration).SetEase(Ease.InQuad));
                m_CrunchSequence.Join(transform.DOScale(m_DefaultLocalScale, m_CloseDuration).SetEase(Ease.InQuad));
                m_CrunchSequence.Append(transform.DOPunchPosition(m_BitePunch, m_SnapDuration, 10, 0.5f));
            }
        }

        #endregion
    }
}
