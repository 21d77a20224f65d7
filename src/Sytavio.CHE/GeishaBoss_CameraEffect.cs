/*
 * Runs the geisha boss camera sequence m_Delay seconds after Start. It queues moves and zooms on
 * CameraManager, switches the ambiance to the geisha one, and then removes this component.
 */
using Sytavio.CHE;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE 
{
    public class GeishaBoss_CameraEffect : BaseCameraEffect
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
            // The zoom targets come from m_Zoom, so with the default of 4 this call targets 3.5.
            SingletonMonoBehaviour<CameraManager>.Instance.ChangeOrthoSize(m_Zoom - 0.5f, 3f, 2f);
            SingletonMonoBehaviour<CameraManager>.Instance.Move(m_DefaultPlace, 1f, 9f);
            SingletonMonoBehaviour<CameraManager>.Instance.ChangeOrthoSize(m_DefaultZoom, 0.2f, 6f);

            // Targets a point one unit below m_PlaceToReach.
            SingletonMonoBehaviour<CameraManager>.Instance.Move(m_PlaceToReach - Vector3.up, 0.2f, 6f);
            Invoke("DestroyEffect", 7.7f);

            // Only this Invoke subtracts m_Delay. With m_Delay at 2, the ambiance switches 5
            // seconds into this call, which is 7 seconds after Start, while DestroyEffect runs 9.7
            // seconds after Start.
            Invoke("ChangeAmbiance", 7f - m_Delay);
        }

        private void ChangeAmbiance()
        {
           SingletonMonoBehaviour<AmbianceManager>.Instance.SwitchToGeishaAmbianceImmediately();
        }

        private void DestroyEffect()
        {
            // Destroy(this) removes only this component, not its game object.
            Destroy(this);
        }
    }
}
