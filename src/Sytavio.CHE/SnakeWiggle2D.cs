using UnityEngine;
using System;

namespace Sytavio.CHE 
{
    public class SnakeWiggle2D : MonoBehaviour
    {
        
        [Header("Oscillation Settings")]
        [SerializeField] private float m_Frequency = 2.0f;      
        [SerializeField] private float m_PropagationDelay = 0.3f;

        // Structure interne pour gå©rer les segments
        [Serializable]
        public class Segment
        {
            public Transform m_Bone;        // Le bone (transform) qu'on va dã©placer
            public float m_Amplitude = 0.2f; // Amplitude de loscillation
            public float m_AmplitudeY = 0.1f; // Amplitude de loscillation en Y
        }

        // Liste de vos segments, dans lordre dans la chaine de bones
        [SerializeField] private Segment[] m_Segments;

        // Temps de dã©part pour calculer loscillation
        private float m_StartTime;
        // Position locale de dã©part pour chaque bone
        private Vector3[] m_StartLocalPositions;
        private Fish_BossBehaviour m_FishBoss;
        private DG.Tweening.Tween m_Tween;

        private void Start()
        {
            // This needs a Fish_BossBehaviour on this object or a parent; without one, the
            // subscriptions below throw.
            m_FishBoss = GetComponentInParent<Fish_BossBehaviour>();
            m_FishBoss.OnAngry += AngryEffect;
            m_FishBoss.OnHappy += HappyEffect;

            m_StartTime = Time.time;
            if (m_Segments == null || m_Segments.Length == 0)
            {
                return;
            }

            m_StartLocalPositions = new Vector3[m_Segments.Length];

            for (int i = 0; i < m_Segments.Length; i++)
            {
                // Bones missing at Start keep a zero entry; Update skips null bones.
                if (m_Segments[i].m_Bone != null)
                {
                    m_StartLocalPositions[i] = m_Segments[i].m_Bone.localPosition;
                }
            }
        }

        private void OnDestroy()
        {
            // Unity's null check also catches a boss that is already destroyed, and then
            // unsubscribing is skipped.
            if(!m_FishBoss)
            {
                return;
            }

            m_FishBoss.OnAngry -= AngryEffect;
            m_FishBoss.OnHappy -= HappyEffect;
        }

        private void Update()
        {
            if (m_Segments == null || m_Segments.Length == 0)
                return;

            // With a delay of 0.3, segment 2 trails segment 0 by 0.6 rad. At frequency 2 that is
            // 0.3 s, and one period is about 3.14 s.
            float currentTime = Time.time - m_StartTime;

            for (int i = 0; i < m_Segments.Length; i++)
            {
                // Offsets are added to the recorded start position, so the motion does not drift.
                // The Sin term moves X and the Cos term moves Y, tracing an ellipse.
                var seg = m_Segments[i];
                if (seg.m_Bone == null)
                    continue;

                // Chaque bone a un tå©lå©chargement de phase selon son index
                // pour crå©er un effet de chaå©ne / serpent
                float phase = currentTime * m_Frequency - i * m_PropagationDelay;

                // Oscillation en X
                float offsetY = Mathf.Sin(phase) * seg.m_Amplitude;

                // Oscillation en Y
                float offsetX = Mathf.Cos(phase) * seg.m_AmplitudeY;

                // Nouvelle position locale = position de dã©part + offset
                seg.m_Bone.localPosition = m_StartLocalPositions[i]
                                            + new Vector3(offsetY, offsetX, 0f);
            }
        }

        private void HappyEffect()
        {
            // Restarting the timer means repeated calls keep postponing Reset by 2 s.
            CancelInvoke("Reset");
            Invoke("Reset", 2f);
        }

        private void AngryEffect()
        {
            CancelInvoke("Reset");
            Invoke("Reset", 2f);
        }

        private void Reset()
        {
           
        }
    }
}
