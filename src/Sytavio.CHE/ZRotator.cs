/*
 * Spins the object about its local z axis at m_RotationSpeed degrees per second, independent of
 * frame rate.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class ZRotator : MonoBehaviour
    {
        [SerializeField] private float m_RotationSpeed = 20;
        
        void Update()
        {
            transform.Rotate(Vector3.forward * Time.deltaTime * m_RotationSpeed);
        }
    }
}
