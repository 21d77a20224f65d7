/*
 * Scripted camera sequence for a portal boss. After m_Delay it moves and zooms toward
 * m_PlaceToReach, then queues further CameraManager moves with staggered third arguments, a shake,
 * and a return to m_DefaultPlace at the default zoom. All of these are scheduled in the single
 * CameraEffect call. The component removes itself 10.2 s after that call.
 */
using Sytavio;
using Sytavio.Core;

using UnityEngine;

namespace Sytavio.CHE
{
    public class PortalBoss_CameraEffect : BaseCameraEffect
    {
        [SerializeField]
        private Vector3 m_PlaceToReach = Vector3.zero;
        [SerializeField]
        private float m_Zoom = 4f;
        [SerializeField]
        private float m_PlacementDuration = 2f;
        [SerializeField]
        private Vector3 m_DefaultPlace = Vector3.zero;
        [SerializeField]
        private float m_DefaultZoom = 6.5f;
        private void Start()
        {

            Invoke("CameraEffect", m_Delay);
        }


        public override void CameraEffect()
        {
            CameraManager.Instance.Move(m_PlaceToReach, m_PlacementDuration);
            CameraManager.Instance.ChangeOrthoSize(m_Zoom, m_PlacementDuration);

            // The four offsets visit left, right, lower right and lower left of the target, 4
            // units out, before returning to it.
            CameraManager.Instance.Move(m_PlaceToReach + Vector3.right * -4, 0.2f, 2.9f);
            CameraManager.Instance.Move(m_PlaceToReach + Vector3.right * 4, 0.2f, 3.7f);
            CameraManager.Instance.Move(m_PlaceToReach + Vector3.right * 4 + -Vector3.up * 4, 0.2f, 4.5f);
            CameraManager.Instance.Move(m_PlaceToReach + Vector3.right * -4 + -Vector3.up * 4, 0.2f, 5.3f);
            CameraManager.Instance.Move(m_PlaceToReach, 1.2f, 5.9f);

            // CameraEffect runs m_Delay after Start, so the shake lands 9 s after Start; with
            // m_Delay 1 it comes 8 s into the sequence.
            Invoke("Shake", 9f - m_Delay);

            CameraManager.Instance.ChangeOrthoSize(m_DefaultZoom, 0.2f, 7.5f);
            CameraManager.Instance.Move(m_PlaceToReach - Vector3.up, 0.2f, 7.5f);
            CameraManager.Instance.Move(m_DefaultPlace, 1f, 11f);

            Invoke("DestroyEffect", 10.2f);

        }

        private void DestroyEffect()
        {
            // Destroys only this component, not its GameObject.
            Destroy(this);
        }

        private void Shake()
        {
            Shaker.Instance.Shake(2f, 0.300f, AnimationCurve.Linear(0f, 0f, 1f, 1f));
        }
    }
}
