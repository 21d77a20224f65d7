/*
 * Spawns a notification under the parent for each gambit that GambitUnlockManager reports as
 * unlocked, filled from that gambit. The subscription made in Start is removed on destroy if the
 * manager still exists.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE {
    public class Canvas_UnlockGambitsNotification : MonoBehaviour {
        [SerializeField] private Transform m_NotificationParent;
        [SerializeField] private UI_NotificationUnlockGambitBehaviour m_Notification;

        [SerializeField] private int m_ItemToUnlock;

        private void Start() {
            SingletonMonoBehaviour<GambitUnlockManager>.Instance.OnUnlockGambit += AddNotification;
        }

        private void OnDestroy() {
            if (SingletonMonoBehaviour<GambitUnlockManager>.Instance) {
                SingletonMonoBehaviour<GambitUnlockManager>.Instance.OnUnlockGambit -= AddNotification;
            }
        }

        private void AddNotification(SO_Gambit so_Gambit) {
            var _notification = Instantiate(m_Notification, m_NotificationParent);
            _notification.Initialize(so_Gambit);
        }

        /// <summary>
        /// Creates a notification without calling Initialize, so it shows whatever the prefab holds
        /// by default.
        /// </summary>
        public void AddNotificationText() {
            var _notification = Instantiate(m_Notification, m_NotificationParent);
        }
    }
}
