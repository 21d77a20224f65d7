/*
 * Moves and zooms the camera toward a target, triggers a Shaker shake, sends the camera back to a
 * default place and zoom, and finally removes itself. Start waits m_Delay in a coroutine before
 * calling CameraEffect. All CameraManager calls are issued in the same frame, so any spacing
 * between them comes from their arguments. The shake and the removal are timed with Invoke.
 */
using Sytavio.Core;
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ClockBoss_CameraEffect : BaseCameraEffect
    {
        [SerializeField] private Vector3 m_PlaceToReach = Vector3.zero;
        [SerializeField] private float m_Zoom = 4f;
        [SerializeField] private float m_PlacementDuration = 2f;

        [SerializeField] private Vector3 m_DefaultPlace = Vector3.zero;
        [SerializeField] private float m_DefaultZoom = 6.5f;

        private void Start()
        {
            StartCoroutine(CO_CameraEffect(m_Delay));
        }

        private IEnumerator CO_CameraEffect(float delay)
        {
            yield return new WaitForSeconds(delay);
            CameraEffect();
        }

        public override void CameraEffect()
        {
            SingletonMonoBehaviour<CameraManager>
                    .Instance
                    .Move(m_PlaceToReach, m_PlacementDuration, 1f);

            SingletonMonoBehaviour<CameraManager>
                .Instance
                .ChangeOrthoSize(m_Zoom, m_PlacementDuration, 1f);

            // Invoke timers count from this call, so the shake comes 5 s after CameraEffect runs,
            // or m_Delay + 5 s after Start.
            Invoke(nameof(Shake), 5f);

            SingletonMonoBehaviour<CameraManager>
                .Instance
                .Move(m_PlaceToReach - Vector3.up, 0.2f, 7f);

            SingletonMonoBehaviour<CameraManager>
                .Instance
                .ChangeOrthoSize(m_DefaultZoom, 0.2f, 7f);

            SingletonMonoBehaviour<CameraManager>
                .Instance
                .Move(m_DefaultPlace, 0.5f, 10f);

            // 12.2 s after CameraEffect, later than the largest third argument passed to
            // CameraManager here (10).
            Invoke(nameof(DestroyEffect), 12.2f);
        }

        private void DestroyEffect()
        {
            // Destroys only this component, not its GameObject.
            Destroy(this);
        }

        private void Shake()
        {
            Shaker.Instance.Shake(2.5f, 0.3f, AnimationCurve.Linear(0f, 0f, 1f, 1f));
        }
    }
}
