/*
 * Abstract camera-effect component: subclasses implement CameraEffect and read the serialized
 * m_Delay.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public abstract class BaseCameraEffect : MonoBehaviour
    {
        [SerializeField] protected float m_Delay = 2f;
        
        public abstract void CameraEffect();
    }
}
