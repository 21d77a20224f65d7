/*
 * Bobs this transform vertically on a sine around its start position and moves a separate head
 * visual as the boss reacts. OnHappy raises the bob speed, sets the laugh amplitude and drops the
 * visual for 2 s. OnAngry shakes the visual and restarts the same 2 s timer. OnDeath resets first,
 * then drops and tilts the visual away and stops the bob.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Sytavio.CHE
{
    public class SkeletonHeadBob2D : MonoBehaviour
    {
        [SerializeField] private float m_MoveAmount = 0.1f;
        [SerializeField] private float m_PhaseOffset = 0;
        [SerializeField] private float m_Speed = 1.5f;
        [SerializeField] private float m_DefaultSpeed = 1.5f;

        [SerializeField] private float m_HappySpeed = 4;

        [SerializeField] private float m_DefaultMoveAmount = 0;

        [SerializeField] private float m_HappyMoveAmount = 0.04f;

        [SerializeField] private Transform m_HeadVisual;

        private Vector3 m_BasePosition = Vector3.zero;

        private DeerBossBehaviour m_Boss = null;

        private Coroutine m_Coroutine = null;

        private bool m_IsDead = false;

        private void Start()
        {
            // The inspector defaults are replaced with the starting values, so Reset restores what
            // the object began with.
            m_DefaultMoveAmount = m_MoveAmount;
            m_DefaultSpeed = m_Speed;

            m_Boss = GetComponentInParent<DeerBossBehaviour>();

            m_BasePosition = transform.localPosition;

            m_Boss.OnHappy += Laugh;
            m_Boss.OnAngry += Angry;
            // Reset is subscribed before DieAnimation, so on death its DOKill clears older tweens
            // first and leaves the death tweens running.
            m_Boss.OnDeath += Reset;
            m_Boss.OnDeath += DieAnimation;
        }

        private void OnDestroy()
        {
            if (m_Boss == null) return;

            m_Boss.OnHappy -= Laugh;
            m_Boss.OnAngry -= Angry;
            m_Boss.OnDeath -= Reset;
            m_Boss.OnDeath -= DieAnimation;
        }

        private void Angry()
        {
            m_HeadVisual.DOShakePosition(0.5f, 0.2f);

            if (m_Coroutine != null)
            {
                StopCoroutine(m_Coroutine);
            }

            // Angry does not change speed or amplitude, but it cancels a pending laugh timer and
            // starts a new 2 s timer that ends in Reset.
            m_Coroutine = StartCoroutine(CO_StopLaughing(2));
        }

        private void DieAnimation()
        {
            m_IsDead = true;

            m_HeadVisual.DOLocalMove(new Vector3(0, -10, 0), 2).SetDelay(0.5f);
            m_HeadVisual.DORotate(Vector3.forward * -30, 1).SetDelay(0.5f);
            m_HeadVisual.DOShakePosition(0.5f, 0.2f);
        }

        private void Laugh()
        {
            m_Speed = m_HappySpeed;
            m_MoveAmount = m_HappyMoveAmount;

            if (m_Coroutine != null)
            {
                StopCoroutine(m_Coroutine);
            }

            // Moves m_HeadVisual, which is separate from the transform bobbed in Update, so the
            // two motions combine.
            m_HeadVisual.DOLocalMove(new Vector3(0, -2.5f, 0), 0.2f);

            
            m_Coroutine = StartCoroutine(CO_StopLaughing(2));
        }

        private IEnumerator CO_StopLaughing(float f)
        {
            yield return new WaitForSeconds(f);
            Reset();
        }

        private void Reset()
        {
            if(m_Coroutine != null)
            {
                StopCoroutine(m_Coroutine);
            }

            // Cancels any shake or laugh move still running on the visual before it eases to its
            // rest offset.
            m_HeadVisual.DOKill();
            m_HeadVisual.DOLocalMove(new Vector3(0, -2, 0), 0.2f);
            m_Speed = m_DefaultSpeed;
            m_MoveAmount = m_DefaultMoveAmount;
        }

        void Update()
        {
            // After death the bob stops, so the fall tweens from DieAnimation are the only motion
            // left.
            if (m_IsDead)
            {
                return;
            }

            // With the laugh values, speed 4 and amount 0.04, the offset swings between -0.04 and
            // 0.04 about 0.64 times a second.
            float bob = Mathf.Sin(Time.time * m_Speed + m_PhaseOffset) * m_MoveAmount;
            transform.localPosition = m_BasePosition + new Vector3(0, bob, 0);
        }
    }
}
