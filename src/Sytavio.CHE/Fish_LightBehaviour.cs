/*
 * Makes this object trail a head transform. Start records the starting local offset only if a head
 * is set. Each LateUpdate then builds a target from that offset placed through the head, pulls the
 * target's y toward the head's y and pins x to the head's x plus the offset's x. Finally it eases
 * position and z-rotation toward the target at frame-rate-scaled speeds.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class Fish_LightBehaviour : MonoBehaviour
    {
        [SerializeField] private Transform m_Head;

        private Vector3 m_InitialLocalOffset;
        [SerializeField] private float m_YLag = 0.2f;
        [SerializeField] private float m_RotationLag = 0.2f;
        [SerializeField] private float m_SmoothSpeed = 5f;
    
        void Start()
        {
            if (m_Head != null)
            {
                m_InitialLocalOffset = transform.localPosition;
            }
        }

        void LateUpdate()
        {
            if (m_Head == null)
            {
                return;
            }

            Vector3 localOffsetFromHead = m_Head.InverseTransformPoint(transform.position);
            Vector3 rotatedOffset = m_Head.TransformPoint(m_InitialLocalOffset);
            Vector3 intendedWorldPosition = rotatedOffset;
            Vector3 currentWorldPosition = transform.position;

            // Unclamped lerp: with m_YLag 0.2, a target y of 10 and a head y of 0 give 8. Values
            // outside 0–1 overshoot.
            intendedWorldPosition.y = Mathf.LerpUnclamped(
                intendedWorldPosition.y, 
                m_Head.position.y, 
                m_YLag
            );
            
            intendedWorldPosition.x = m_Head.position.x + m_InitialLocalOffset.x;
            
            // At 60 fps, 5/60 ≈ 0.083, so each frame covers about 8% of the remaining gap. Frames
            // longer than 0.2 s clamp the factor to 1 and snap.
            transform.position = Vector3.Lerp(
                currentWorldPosition, 
                intendedWorldPosition, 
                Time.deltaTime * m_SmoothSpeed
            );
            
            
            float headZRotation = m_Head.eulerAngles.z;
            Quaternion targetRotation = Quaternion.Euler(0, 0, headZRotation);

            // Only the head's z angle is copied. Higher m_RotationLag turns faster, about 0.0033
            // of the gap per frame at the default value and 60 fps.
            transform.rotation = Quaternion.Lerp(
                transform.rotation, 
                targetRotation, 
                Time.deltaTime * m_RotationLag
            );
        }
    }
}
