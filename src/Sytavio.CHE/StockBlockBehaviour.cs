/*
 * Stock block that lifts its sprite above others while the wheel game runs, and can be shown or
 * hidden on request. It listens to GameManager state changes from Start until OnDestroy.
 * Initialize and Disable switch the visual scale, the collider and the IsActive flag together.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class StockBlockBehaviour : MonoBehaviour
    {
        [SerializeField] private BoxCollider2D m_Collider;
        [SerializeField] private Transform m_Visual;
        [SerializeField] private SpriteRenderer m_Renderer;
        [SerializeField] private bool m_IsActive;

        public bool IsActive
        {
            get => m_IsActive;
            set => m_IsActive = value;
        }

        private void Start()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
        }

        private void OnDestroy()
        {
            // Unity's implicit bool check skips unsubscribing once the manager object has been
            // destroyed, such as during scene teardown.
            if (SingletonMonoBehaviour<GameManager>.Instance)
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
        }

        /// <summary>
        /// Highlight on entering WHEEL_GAME and UnHighlight on leaving it keep the +100 and -100
        /// sorting shifts paired.
        /// </summary>
        private void Behave(State state)
        {
            if (state == State.WHEEL_GAME)
            {
                Highlight();
            }
            else if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.WHEEL_GAME)
            {
                UnHighlight();
            }
        }

        private void Highlight()
        {
            m_Renderer.sortingOrder += 100;
        }

        private void UnHighlight()
        {
            m_Renderer.sortingOrder -= 100;
        }

        public void Disable()
        {
            m_Collider.enabled = true;
            m_Visual.localScale = Vector3.zero;
            IsActive = false;
        }

        public void Initialize()
        {
            m_Collider.enabled = false;
            m_Visual.localScale = Vector3.one;
            IsActive = true;
        }
    }
}
