/*
 * Lets the player grab the title piece and drag it around the menu with the mouse or a gamepad
 * stick, tilting it by how far it lags behind its target and springing it back to the origin on
 * release. IsDragging gates all following and tilting. The mouse sets it through MouseDown and
 * MouseUp, while Update sets and clears it from stick input. Hovering the menu's quit button,
 * relayed by CanvasMenu events, spins the piece half a turn when it is not being dragged.
 * ReturnToOrigin undoes that spin and resets the gamepad target.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Rewired;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class MainTitlePieceBehaviour : MonoBehaviour
    {
        [SerializeField] private CanvasMenu m_CanvasMenu;
        
        /// <summary>
        /// Smoothed values carried across frames by FollowRotation. Only the x component ends up
        /// driving the tilt.
        /// </summary>
        private Vector3 m_MovementDelta = new();
        private Vector3 m_RotationDelta = new();

        [SerializeField]
        private float m_FollowSpeed = 3;

        [SerializeField]
        private float m_RotationAmount = 20;
        
        [SerializeField]
        private float m_RotationSpeed = 20;
        
        private bool m_IsDragging = false;

        private float m_TargetRotationZ = 0;
        
        // gamepad
        private const float GamepadSensitivity = 2000f;
        /// <summary>
        /// The gamepad target offset is clamped to this radius, in local units around the origin.
        /// </summary>
        private const float GamepadMaxRange = 500f;
        /// <summary>
        /// Unscaled time of the last stick input above the dead zone.
        /// </summary>
        private double _lastInputTime = double.MinValue;
        
        public bool IsDragging
        {
            get => m_IsDragging;
            set => m_IsDragging = value;
        }

        #region Events
        public Action OnReleaseDrag;
        
        public Action OnStartDrag;
        #endregion

        private void Start()
        {
            // Subscribes to CanvasMenu's quit-button hover events.
            m_CanvasMenu.OnMouseEnterQuit += RotatePiece;
            m_CanvasMenu.OnMouseExitQuit += ResetPieceRotation;
        }

        /// <summary>
        /// Reset the piece rotation.
        /// </summary>
        private void ResetPieceRotation()
        {
            // Hover-exit is ignored mid-drag. MouseUp or the gamepad release does the return
            // instead.
            if (IsDragging)
                return;
            
            transform.DOKill();
            ReturnToOrigin();
        }

        /// <summary>
        /// Rotate the piece.
        /// </summary>
        private void RotatePiece()
        {
            if (IsDragging)
                return;
            
            // Running tweens are killed so the hover spin doesn't blend with a return that is
            // still in progress.
            transform.DOKill();
            transform.DOLocalMove(Vector3.zero, 0.25f).SetEase(Ease.OutBack);
            // A 180-degree turn about z over 0.65s flips the piece upside down.
            transform.DORotate(Vector3.forward * 180, 0.65f).SetEase(Ease.OutBack);
        }

        #region Mouse Event
        public void MouseDown()
        {
            // Killing tweens first stops a running return or hover spin from fighting the follow
            // in Update.
            transform.DOKill();
            IsDragging = true;
            
            OnStartDrag?.Invoke();
        }

        public void MouseUp()
        {
            IsDragging = false;
            
            // The return starts before listeners hear OnReleaseDrag.
            ReturnToOrigin();
            
            OnReleaseDrag?.Invoke();
        }
        #endregion Mouse Event

        private Vector3 _lastInput = Vector3.zero;

        private Vector3 _gamepadFollowTargetPosition = Vector3.zero;

        /// <summary>
        /// Do when the behaviour is updated.
        /// </summary>
        private void Update()
        {
            if (ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad)
            {
                Player player = ReInput.players.GetPlayer(0);

                // Axes 30 and 27 are read as the horizontal and vertical stick input.
                float xInput = player.GetAxis(30);
                
                float yInput = player.GetAxis(27);

                Vector3 input = new Vector3(xInput, yInput, 0);
                
                Debug.Log(input);
                
                // Dead zone: a sqrMagnitude above 0.01 means a deflection above 0.1. Each input
                // frame pushes the target by input × 2000 × deltaTime. For example, full right at
                // 60 fps moves it about 33 units, up to the 500 radius.
                if (input.sqrMagnitude > 0.01f)
                {
                    _gamepadFollowTargetPosition += input * GamepadSensitivity * Time.deltaTime;
                    _lastInputTime = Time.unscaledTimeAsDouble;

                    if (!IsDragging)
                    {
                        IsDragging = true;
                        OnStartDrag?.Invoke();
                    }
                    
                    if (_gamepadFollowTargetPosition.magnitude > GamepadMaxRange)
                        _gamepadFollowTargetPosition = _gamepadFollowTargetPosition.normalized * GamepadMaxRange;
                }
                else if (IsDragging && Time.unscaledTimeAsDouble - _lastInputTime > Time.deltaTime * 2f)
                {
                    // Release happens once the time since the last input exceeds two frames'
                    // deltaTime, so a single idle frame doesn't drop the piece.
                    IsDragging = false;
                    ReturnToOrigin();
                    OnReleaseDrag?.Invoke();
                }
            }

            // Mouse dragging relies on MouseDown having set IsDragging.
            if (!IsDragging)
                return;
            
            SmoothFollow();
            FollowRotation();
        }

        /// <summary>
        /// Smoothly follow the mouse.
        /// </summary>
        private void SmoothFollow()
        {
            if (ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad)
            {
                // The lerp moves the piece a fraction of the remaining distance each frame: 3 ×
                // 1/60 = 0.05, so 5% per frame at 60 fps, easing out as it nears the target.
                transform.localPosition = Vector3.Lerp(transform.localPosition, _gamepadFollowTargetPosition, m_FollowSpeed * Time.deltaTime);
            }
            else
            {
                // The mouse target is in world space, with z forced to -1.
                Vector3 l_MousePos = SingletonMonoBehaviour<CameraManager>.Instance.MainCamera.ScreenToWorldPoint(Input.mousePosition);
                l_MousePos.z = -1;
            
                transform.position = Vector3.Lerp(transform.position, l_MousePos, m_FollowSpeed * Time.deltaTime);
            }
        }

        /// <summary>
        /// Tilt the piece according to its movement.
        /// </summary>
        private void FollowRotation()
        {
            Vector3 l_Movement = Vector3.zero;
            Vector3 l_RotAmout;
            
            if (ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad)
            {
                // For the gamepad, the tilt compares the piece's world position after one more
                // lerp step with the target, which is converted to world space through the parent.
                Vector3 l_PreviousChessPiecePosition = transform.parent.TransformPoint(_gamepadFollowTargetPosition);
                
                transform.localPosition = Vector3.Lerp(transform.localPosition, _gamepadFollowTargetPosition, m_FollowSpeed * Time.deltaTime);
                
                l_Movement = transform.position - l_PreviousChessPiecePosition;
            }
            else
            {
                Vector3 l_NewChessPiecePosition = SingletonMonoBehaviour<CameraManager>.Instance.MainCamera.ScreenToWorldPoint(Input.mousePosition);
                l_NewChessPiecePosition.z = 0;
                
                // The offset is the piece's position minus the pointer, so a piece lagging to the
                // right of the pointer gives a positive x.
                l_Movement = transform.position - l_NewChessPiecePosition;
            }
            
            // 100/4 is integer division, which gives a factor of 25 × deltaTime.
            m_MovementDelta = Vector3.Lerp(m_MovementDelta, l_Movement, 100/4 * Time.deltaTime);

            // A steady x offset of 1 unit settles to 20 degrees of tilt with the default
            // m_RotationAmount. Only x is used, clamped to between -60 and 60.
            l_RotAmout = m_MovementDelta * m_RotationAmount;
            
            m_RotationDelta = Vector3.Lerp(m_RotationDelta, l_RotAmout, m_RotationSpeed * Time.deltaTime);

            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Mathf.Clamp(m_RotationDelta.x, -60, 60));
        }

        /// <summary>
        /// Return the piece to its origin.
        /// </summary>
        private void ReturnToOrigin()
        {
            // OutBack overshoots slightly before settling at the local origin, and the rotation
            // returns to zero in the same 0.25s.
            transform.DOLocalMove(Vector3.zero, 0.25f).SetEase(Ease.OutBack);
            transform.DORotate(Vector3.zero, 0.25f);
            
            // The gamepad target is reset so the next stick drag starts from the centre.
            _gamepadFollowTargetPosition = Vector3.zero;
        }
    }
}
