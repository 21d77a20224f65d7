/*
 * Runs the mask boss camera sequence m_Delay seconds after Start. It queues moves and zooms on
 * CameraManager and removes this component 10.7 seconds after the sequence begins.
 */
using Sytavio.CHE;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE 
{
    public class MaskBoss_CameraEffect : BaseCameraEffect
    {
        [SerializeField] private Vector3 m_PlaceToReach = Vector3.zero;
        [SerializeField] private float m_Zoom = 4f;
        [SerializeField] private float m_PlacementDuration = 2f;
        [SerializeField] private Vector3 m_DefaultPlace = Vector3.zero;
        [SerializeField] private float m_DefaultZoom = 6.5f;

        private void Start()
        {
            Invoke("CameraEffect", m_Delay);
        }

        public override void CameraEffect()
        {
            SingletonMonoBehaviour<CameraManager>.Instance.Move(m_PlaceToReach, m_PlacementDuration, 0f);
            SingletonMonoBehaviour<CameraManager>.Instance.ChangeOrthoSize(m_Zoom, m_PlacementDuration, 0f);
            // With the default m_Zoom of 4 this zoom targets 6. The move beside it aims one unit
            // below m_PlaceToReach.
            SingletonMonoBehaviour<CameraManager>.Instance.ChangeOrthoSize(m_Zoom + 2f, 0.4f, 6f);
            SingletonMonoBehaviour<CameraManager>.Instance.Move(m_PlaceToReach - Vector3.up, 0.4f, 6f);

            SingletonMonoBehaviour<CameraManager>.Instance.Move(m_DefaultPlace, 1f, 9.5f);
            SingletonMonoBehaviour<CameraManager>.Instance.ChangeOrthoSize(m_DefaultZoom, 0.2f, 9.5f);
            Invoke("DestroyEffect", 10.7f);
        }

        private void DestroyEffect()
        {
            // Destroy(this) removes only this component, and the game object stays.
            Destroy(this);
        }
    }
}
