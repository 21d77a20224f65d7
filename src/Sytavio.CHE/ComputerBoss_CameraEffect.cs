/*
 * Waits m_Delay with Invoke, then moves and zooms the camera to a target, shakes it, and returns
 * it to a default place and zoom. All CameraManager calls are issued in one frame, so their own
 * arguments decide any spacing between them.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ComputerBoss_CameraEffect : BaseCameraEffect
    {
        [SerializeField] private Vector3 m_PlaceToReach = Vector3.zero;
        [SerializeField] private float m_Zoom = 4f;
        [SerializeField] private float m_PlacementDuration = 2f;

        [SerializeField] private Vector3 m_DefaultPlace = Vector3.zero;
        [SerializeField] private float m_DefaultZoom = 6.5f;

        private void Start()
        {
            Invoke(nameof(CameraEffect), m_Delay);
        }

        public override void CameraEffect()
        {
            SingletonMonoBehaviour<CameraManager>
                    .Instance
                    .Move(m_PlaceToReach, m_PlacementDuration, 1f);

            SingletonMonoBehaviour<CameraManager>
                .Instance
                .ChangeOrthoSize(m_Zoom, m_PlacementDuration, 1f);

            // The shake at 6 s and the removal at 8.2 s are both measured from this call, so the
            // shake always comes first.
            Invoke(nameof(Shake), 6f);

            SingletonMonoBehaviour<CameraManager>
                .Instance
                .Move(m_DefaultPlace, 1f, 9f);

            SingletonMonoBehaviour<CameraManager>
                .Instance
                .ChangeOrthoSize(m_DefaultZoom, 0.2f, 8f);

            Invoke(nameof(DestroyEffect), 8.2f);
        }

        private void DestroyEffect()
        {
            // Removes only this component; the GameObject stays.
            Destroy(this);
        }

        private void Shake()
        {
            Shaker.Instance.Shake(2f, 0.3f, AnimationCurve.Linear(0f, 0f, 1f, 1f));
        }
    }
}
