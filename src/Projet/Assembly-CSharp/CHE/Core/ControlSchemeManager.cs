/*
 * Tracks which kind of input device the player used last and exposes it as a static scheme on the
 * singleton. Each frame Update asks Rewired for the last active controller and maps it to a
 * scheme. For the mouse, it only counts once the cursor has moved at least one pixel since the
 * last frame. It then raises onCurrentControllerChanged with the controller's name.
 */
using System;
using Sytavio.Core;
using Rewired;
using UnityEngine;

namespace Sytavio.CHE
{
    [System.Serializable]
    public enum EControlScheme
    {
        Mouse,
        Keyboard,
        Gamepad,
        Touch
    }

    public class ControlSchemeManager : SingletonMonoBehaviour<ControlSchemeManager>
    {
        /// <summary>
        /// Raised on every Update that reaches the switch, not only when the scheme actually
        /// changes.
        /// </summary>
        public static event Action<string> onCurrentControllerChanged;
        
        public static EControlScheme CurrentControlScheme
        {
            get
            {
                return Instance._currentControlScheme;
            }
        }

        /// <summary>
        /// While true, Update returns at once, so the scheme, the mouse baseline and the event all
        /// stay frozen.
        /// </summary>
        public static bool FreezeScheme
        {
            get => Instance._freezeScheme;
            set => Instance._freezeScheme = value;
        }
        
        
        private EControlScheme _currentControlScheme;
        private float _previousMouseX;
        private float _previousMouseY;
        private float _mouseSpeed;
        private bool _freezeScheme;
        
        private bool _ignoreNextSpeedCheck; // Ignore the next speed check, due to set mouse position.
        
        
        
        protected override void Start()
        {
            base.Start();
        }

        private void Update()
        {
            if (FreezeScheme)
            {
                return;
            }

            var controller = ReInput.controllers.GetLastActiveController();
            
            if (controller == null)
            {
                return;
            }

            if (controller.type == ControllerType.Mouse)
            {
                float newMouseX = Input.mousePosition.x;
                float newMouseY = Input.mousePosition.y;

                // The z values are equal, so only x and y matter: a move from (100,100) to
                // (100,100.5) gives 0.5, below the threshold.
                _mouseSpeed = Vector3.Distance(new Vector3(newMouseX, newMouseY, Input.mousePosition.z),
                    new Vector3(_previousMouseX, _previousMouseY, Input.mousePosition.z));

                // The baseline is stored before the early returns, so the next frame measures from
                // here even when this frame is skipped.
                _previousMouseX = newMouseX;
                _previousMouseY = newMouseY;

                if (_ignoreNextSpeedCheck)
                {
                    _ignoreNextSpeedCheck = false;
                    return;
                }

                if (_mouseSpeed < 1f)
                {
                    return;
                }
            }

            switch (controller.type)
            {
                case ControllerType.Keyboard:
                    _currentControlScheme = EControlScheme.Keyboard;
                    break;
                case ControllerType.Joystick:
                    _currentControlScheme = EControlScheme.Gamepad;
                    break;
                // Covers the Mouse type and any other controller type Rewired reports.
                default:
                    _currentControlScheme = EControlScheme.Mouse;
                    break;
            }
            onCurrentControllerChanged?.Invoke(controller.name);
        }
    }
}
