/*
 * Drives the main camera's position and zoom with DOTween in response to game states, quick
 * restarts and chaos mode. Move and ChangeOrthoSize share a pattern: a positive delay waits in a
 * coroutine and then calls again with no delay. That call cancels tweens already running on the
 * same target before starting a new one.
 */
using Sytavio.Core;
using UnityEngine;
using DG.Tweening;
using System.Collections;

namespace Sytavio.CHE
{
    public class CameraManager : SingletonMonoBehaviour<CameraManager>
    {
        [SerializeField]
        private Vector3 m_DefaultPosition = new Vector3(0, 0, -10);

        private Camera m_Camera;
        public Camera MainCamera => m_Camera;

        /// <summary>
        /// Zoom per added board column, indexed by ColumnAdded: 0 gives 5 and 3 gives 6.8.
        /// ColumnAdded must stay within 0–3.
        /// </summary>
        [SerializeField] private float[] m_ShopOrthoSize = new[] { 5f, 5.2f, 5.8f, 6.8f };

        private void Start()
        {
            m_Camera = Camera.main;

            GameManager.Instance.onStateChanged += Behave;
            InterfaceManager.Instance.OnQuickRestart += ResetPosition;
            
            ChaosModeManager.Instance.OnStartChaosMode += ShowChaosAmbiance;
            ChaosModeManager.Instance.OnEndChaosMode += RemoveChaosAmbiance;
        }

        private void OnDestroy()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
            
            if (InterfaceManager.Instance)
            {
                InterfaceManager.Instance.OnQuickRestart -= ResetPosition;
            }
            
            if (ChaosModeManager.Instance)
            {
                ChaosModeManager.Instance.OnStartChaosMode -= ShowChaosAmbiance;
                ChaosModeManager.Instance.OnEndChaosMode -= RemoveChaosAmbiance;
            }
        }

        private void ShowChaosAmbiance()
        {
            ChangeOrthoSize(6.5f, 1, 0.2f);
        }

        private void RemoveChaosAmbiance()
        {
            // On a boss level, the chaos zoom is kept instead of returning to 5.
            if (ChessDataManager.Instance.IsBossLevel)
            {
                return;
            }
            ChangeOrthoSize(5, 1, 0.2f);
        }
        
        private void Behave(State state)
        {
            // End-of-game states move the camera back to its default spot over one second.
            if (state == State.WIN || state == State.LOSE || state == State.RESULT)
            {
                Move(m_DefaultPosition,1,0f);
                return;
            }

            if (state is State.SHOP or State.GACHAPON or State.WHEEL_GAME or State.TILE_PLACEMENT)
            {
                ChangeOrthoSize(m_ShopOrthoSize[BoardManager.Instance.ColumnAdded], 1, 0.2f);
                
            }
        }

        public void Move(Vector3 position, float duration, float delay = 0f)
        {
            if (delay > 0)
            {
                StartCoroutine(CO_Move(position, duration, delay));
                return;
            }
            
            // Kills only tweens on the transform, so a zoom tween on the camera itself keeps
            // running. The delay that reaches this point is always 0 or less.
            MainCamera.transform.DOKill();
            MainCamera.transform.DOMove(position, duration).SetDelay(delay);
        }

        IEnumerator CO_Move(Vector3 position, float duration, float delay)
        {
            // The wait happens before the kill, so when a delayed move fires it replaces any move
            // begun in the meantime.
            yield return new WaitForSeconds(delay);
            Move(position, duration);
        }

        private void ResetPosition()
        {
            // Zero duration, so a quick restart snaps the camera back.
            Move(m_DefaultPosition, 0f);
        }
        
        [ContextMenu("ORTHO SIZE")]
        public void ChangeOrthoSize()
        {
            ChangeOrthoSize(m_ShopOrthoSize[BoardManager.Instance.ColumnAdded], 0.3f);
        }

        public void ChangeOrthoSize(float orthoSize, float duration, float delay = 0)
        {
            Debug.Log("[FIX] ORTHOSIZE");
            if (delay > 0)
            {
                StartCoroutine(CO_OrthoSize(orthoSize, duration, delay));
                return;
            }
            
            // Kills tweens on the camera object, not its transform, so zooming and moving can run
            // together.
            MainCamera.DOKill();
            MainCamera.DOOrthoSize(orthoSize, duration).SetDelay(delay);
        }

        IEnumerator CO_OrthoSize(float size, float duration, float delay)
        {
            yield return new WaitForSeconds(delay);
            ChangeOrthoSize(size, duration);
        }
    }
}
