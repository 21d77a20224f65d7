/*
 * Makes a sprite piece burst away from a face center when enabled and restores it when disabled.
 * On first enable it records its starting pose and fetches a missing renderer or rigidbody. Each
 * enable shakes the piece for 0.4 s, then after 0.4 s swaps to the default material and pushes it
 * outward with a random spin. Disabling restores the pose, velocity, sorting order and highlight
 * material.
 */
using Sytavio;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class MaskPartBehaviour : MonoBehaviour
    {
        [SerializeField]
        // Value to multiple to the force applyed to rigidbody from the face center
        private float m_Strength = 2f;
        [SerializeField]
        private Transform m_FaceCenter;

        [SerializeField]
        private Rigidbody2D m_Rigidbody;

        [SerializeField]
        private SpriteRenderer m_Renderer;

        [SerializeField]
        private Material m_DefaultMaterial;
        [SerializeField]
        private Material m_HighlightMaterial;

        private Vector3 m_InitialPosition;
        private Quaternion m_InitialRotation;

        /// <summary>
        /// Makes Initialize run once, so the recorded pose is the one from the first enable.
        /// </summary>
        private bool m_Initialized;

        private void Initialize()
        {
            m_Initialized = true;
            m_InitialPosition = transform.position;
            m_InitialRotation = transform.rotation;

            if (m_Renderer == null)
            {
                m_Renderer = GetComponent<SpriteRenderer>();
            }

            if (m_Rigidbody == null)
            {
                m_Rigidbody = GetComponent<Rigidbody2D>();
            }
        }

        private void OnDisable()
        {
            Reset();
        }
        private void OnEnable()
        {
            if (!m_Initialized)
            {
                Initialize();
            }
            Enable();

        }

        public void Reset()
        {
            // Sorting order 6 and the highlight material form the resting look that ApplyForce
            // replaces; killing the transform's tweens stops an unfinished shake.
            m_Renderer.sortingOrder = 6;
            transform.position = m_InitialPosition;
            transform.rotation = m_InitialRotation;
            m_Rigidbody.linearVelocity = Vector2.zero;
            m_Rigidbody.angularVelocity = 0;
            m_Renderer.material = m_HighlightMaterial;
            DOTween.Kill(transform);
        }

        public void Enable()
        {
            transform.DOShakePosition(0.4f, 0.2f);
            Invoke("ApplyForce", 0.4f);
        }


        private void ApplyForce()
        {
            m_Renderer.material = m_DefaultMaterial;
            // The impulse is the unit vector from the face center to this piece times m_Strength:
            // a piece at (1,0) with the center at the origin and strength 2 gets (2,0). The
            // integer Random.Range gives torque from -20 to 19.
            m_Rigidbody.AddForce((transform.position - m_FaceCenter.transform.position).normalized * m_Strength, ForceMode2D.Impulse);
            m_Rigidbody.AddTorque(Random.Range(-20, 20), ForceMode2D.Impulse);
        }
    }
}
