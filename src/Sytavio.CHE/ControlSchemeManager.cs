/*
 * Tracks which input scheme the player is using and broadcasts changes to it. Each frame, unless
 * FreezeScheme is set, UpdateControlScheme pins Switch to Gamepad and Android or iOS to Touch. On
 * other platforms it reads the last active Rewired controller and mouse movement to move between
 * Mouse and Gamepad, showing or hiding and locking the cursor as it goes. Scheme state is static,
 * so every reader shares it. The CurrentControlScheme setter raises OnControlSchemeChanged only on
 * a real change, and OnControllerChanged fires when the last active controller differs from the
 * one stored on an earlier check.
 */
using Sytavio.Core;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

using Rewired;
using Rewired.Integration.UnityUI;

using System;

namespace Sytavio.CHE
{
    public enum EPlatform
    {
        PC,
        Switch,
        Steam,
        Xbox,
        PlayStation,
        Android,
        iOS,
    }

    public enum EControlScheme
    {
        Touch,
        Gamepad,
        Mouse,
        Keyboard,
    }
    public class ControlSchemeManager : SingletonMonoBehaviour<ControlSchemeManager>
    {
        /// <summary>
        /// Read by UpdateControlScheme to choose between fixed schemes and detection; static, so
        /// all readers see one value.
        /// </summary>
        private static EPlatform _currentPlatform;

        private static EControlScheme _controlScheme;
        private static EControlScheme _previousControlScheme;
        /// <summary>
        /// Raised by the setter and cleared at the start of each UpdateControlScheme, so it stays
        /// true from a change until the next update pass clears it.
        /// </summary>
        private static bool _controlSchemeChanged;

        /// <summary>
        /// Last controller reported through OnControllerChanged; unlike the scheme state this is
        /// per instance.
        /// </summary>
        private Controller _previousController;

        public static EPlatform CurrentPlatform => _currentPlatform;

        public static EControlScheme PreviousControlScheme => _previousControlScheme;



        public static EControlScheme CurrentControlScheme
        {
            get => _controlScheme;
            set
            {
                // Assigning the current value returns here, so no event fires and
                // PreviousControlScheme keeps its value.
                if (value == _controlScheme)
                {
                    return;
                }

                _previousControlScheme = _controlScheme;
                _controlScheme = value;

                // Listeners run before the changed flag is raised, so during the callback
                // ControlSchemeChanged still holds its earlier value.
                OnControlSchemeChanged?.Invoke(_controlScheme);
                _controlSchemeChanged = true;

                Debug.Log($"Changed ControlScheme to {value}");
            }
        }

        public static bool ControlSchemeChanged => _controlSchemeChanged;

        /// <summary>
        /// Static events outlive any subscriber, so subscribers must remove their handlers
        /// themselves, as GlyphDisplay does in OnDisable.
        /// </summary>
        public static event Action<EControlScheme> OnControlSchemeChanged;
        public static event Action<Controller> OnControllerChanged;


        /// <summary>
        /// Stops controlschemes from automatically Updating
        /// </summary>
        public static bool FreezeScheme
        {
            get;
            set;
        }


        private void Update()
        {
            // While frozen, the scheme, cursor state and controller-change event all stay
            // untouched.
            if (!FreezeScheme)
            {
                UpdateControlScheme();
            }
        }

        private void UpdateControlScheme()
        {
            _controlSchemeChanged = false;
            // The Switch and mobile paths return early, so on these platforms OnControllerChanged
            // is never raised.
            if (CurrentPlatform == EPlatform.Switch)
            {
                CurrentControlScheme = EControlScheme.Gamepad;
                return;
            }
            else if (CurrentPlatform == EPlatform.Android || CurrentPlatform == EPlatform.iOS)
            {
                CurrentControlScheme = EControlScheme.Touch;
                return;
            }

            else
            {
                // The last active controller's type decides the scheme, but any mouse movement
                // with squared length above float.Epsilon overrides the type to Mouse, even when a
                // gamepad was last used.
                var cont = ReInput.controllers.GetLastActiveController();
                var type = cont.type;
                if (Input.mousePositionDelta.sqrMagnitude > float.Epsilon)
                {
                    type = ControllerType.Mouse;
                }
                if (type == ControllerType.Mouse || type == ControllerType.Keyboard)
                {
                    // While the scheme is Touch, mouse or keyboard activity changes nothing.
                    // Moving the mouse alone only shows and unlocks the cursor; the scheme
                    // switches when a button is pressed.
                    if (CurrentControlScheme != EControlScheme.Touch)
                    {
                        Cursor.visible = true;
                        Cursor.lockState = CursorLockMode.None;
                        // cont is still the last active controller even when the type was
                        // overridden, so this tests that controller's buttons. The UI selection is
                        // cleared before switching to Mouse.
                        if (cont.GetAnyButtonDown())
                        {
                            EventSystem.current.SetSelectedGameObject(null);
                            CurrentControlScheme = EControlScheme.Mouse;
                        }
                    }
                }
                else if (type == ControllerType.Joystick)
                {
                    // Runs on every frame in which a joystick is last active and the scheme is not
                    // yet Gamepad. It hides and locks the cursor and sends pointer-exit to every
                    // UI object under the mouse position.
                    if (CurrentControlScheme != EControlScheme.Gamepad)
                    {
                        //Close Mouse
                        Cursor.visible = false;
                        Cursor.lockState = CursorLockMode.Locked;
                        PointerEventData data = new PointerEventData(EventSystem.current);
                        data.position = Input.mousePosition;
                        List<RaycastResult> results = new List<RaycastResult>();
                        EventSystem.current.RaycastAll(data, results);
                        foreach (var item in results)
                        {
                            ExecuteEvents.Execute(item.gameObject, data, ExecuteEvents.pointerExitHandler);
                        }
                        // A released button switches at once; otherwise stick and D-pad motion
                        // decide.
                        if (cont.GetAnyButtonUp())
                        {
                            CurrentControlScheme = EControlScheme.Gamepad;
                            return;
                        }
                        Player player = ReInput.players.GetPlayer(0);

                        // Returning here also skips the controller-change check at the end.
                        if (player == null)
                        {
                            return;
                        }
                        // Player moved the thumb stick
                        Vector2 leftStickValue = player.GetAxis2D(6, 7);
                        Vector2 rightStickValue = player.GetAxis2D(27, 30);
                        Vector2 DPadValie = player.GetAxis2D(16, 15);

                        // Three 2D axis pairs are summed and count as movement when the squared
                        // length exceeds 0.01. For example, (0.06, 0.08) gives 0.0036 + 0.0064 =
                        // 0.01, which is not greater and does not switch. Opposite inputs can
                        // cancel each other out.
                        Vector2 combinedgamepadInput = leftStickValue + rightStickValue + DPadValie;

                        float threshold = 0.1f;
                        if (combinedgamepadInput.sqrMagnitude > (threshold * threshold))
                        {
                            CurrentControlScheme = EControlScheme.Gamepad;
                            Cursor.visible = false;
                            Cursor.lockState = CursorLockMode.Locked;

                        }

                    }
                }

                // Reached by the mouse, keyboard and joystick paths unless they returned early;
                // listeners hear each new controller once.
                if (cont != _previousController)
                {
                    _previousController = cont;
                    OnControllerChanged?.Invoke(cont);
                }

            }
        }
    }
}
