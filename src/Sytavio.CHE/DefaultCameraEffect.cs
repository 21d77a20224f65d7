/*
 * Waits m_Delay, asks CameraManager to move to m_PlaceToReach and to change the orthographic size
 * to m_Zoom over m_PlacementDuration, and removes this component one second later. Unlike the boss
 * effects, nothing restores a default place or zoom.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class DefaultCameraEffect : BaseCameraEffect
    {
        [SerializeField] private Vector3 m_PlaceToReach = Vector3.zero;
        [SerializeField] private float m_Zoom = 4f;
        [SerializeField] private float m_PlacementDuration = 2f;

        private void Start()
        {
            Invoke(nameof(CameraEffect), this.m_Delay);
        }

        public override void CameraEffect()
        {
            SingletonMonoBehaviour<CameraManager>
                    .Instance
                    .Move(m_PlaceToReach, m_PlacementDuration, 0f);

            SingletonMonoBehaviour<CameraManager>
                .Instance
                .ChangeOrthoSize(m_Zoom, m_PlacementDuration, 0f);

            // Scheduled 1 s after the requests, while the default m_PlacementDuration is 2.
            Invoke(nameof(DestroyEffect), 1f);
        }

        private void DestroyEffect()
        {
            // Removes only the component, not the GameObject.
            Destroy(this);
        }
    }
}
