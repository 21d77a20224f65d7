/*
 * Wraps a TextMeshPro input field in a selectable that gamepad navigation can land on. In play
 * mode, Update reads the EventSystem selection each frame. If this object itself is selected and
 * player 0 holds button 0, it first tries the Steam gamepad text prompt; if that fails, it moves
 * selection into the input field for manual typing. Manual mode freezes the control scheme,
 * disables another selectable and sets _activated. Leaving this object's hierarchy, holding button
 * 1, ending the edit or disabling the object reverses those changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sytavio.CHE.GameSpecific
{
    public class InputFieldSelectable : Selectable
    {
        [SerializeField] private TMP_InputField _inputField;
        [SerializeField] private RewiredSelectable _buttonToDisableWhenFocused;
        
        /// <summary>
        /// True only from FocusInputFieldForManualInput until the next reset. It gates the release
        /// branch in Update and the cleanup in OnDisable, so shared state is restored only after
        /// this object changed it.
        /// </summary>
        private bool _activated = false;
        
        private void Update()
        {
            // Selectable also runs in edit mode, where EventSystem.current and Rewired players
            // cannot be relied on.
            if (!Application.isPlaying)
            {
                return;
            }
            
            var selected = EventSystem.current.currentSelectedGameObject;
            // IsChildOf is also true for the transform itself. selfIsSelected therefore covers
            // this object and any descendant, while currentSelectedEqualsSelf covers this object
            // only.
            bool selfIsSelected = selected && selected.transform.IsChildOf(transform);
            bool currentSelectedEqualsSelf = selected && selected == gameObject;
            
            
            // This runs before the activation check, so navigating out of the hierarchy unfreezes
            // the scheme and re-enables the other button in the same frame. Manual mode lasts only
            // while the selection stays under this transform.
            if (_activated
                && !selfIsSelected)
            {
                ControlSchemeManager.FreezeScheme = false;
                _buttonToDisableWhenFocused.enabled = true;
                _activated = false;
            }
            
            var inputChannel = Rewired.ReInput.players.GetPlayer(0);
            if (currentSelectedEqualsSelf
                && inputChannel.GetButton(0))
            {
                ActivateInput();
            }
            
            // Because descendants count, holding button 1 while typing in a nested input field
            // hands selection back to this object. GetButton reads the held state, not a fresh
            // press.
            if (selfIsSelected && 
                inputChannel.GetButton(1))
            {
                UnfocusInputFieldForManualInput();
                return;
            }
        }
        
        
        
        private void ActivateInput()
        {
            if (TryShowGamepadTextInput())
            {
                return;
            }
            else
            {
                FocusInputFieldForManualInput();
            }
        }
        
        private void FocusInputFieldForManualInput()
        {
            _inputField.onEndEdit.AddListener(OnEndEdit);

            ControlSchemeManager.FreezeScheme = true;
            
            // Clearing first makes the current object receive OnDeselect before the input field
            // receives OnSelect.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(_inputField.gameObject);
            
            _buttonToDisableWhenFocused.enabled = false;
            
            _activated = true;
        }
        
        private void UnfocusInputFieldForManualInput()
        {
            ControlSchemeManager.FreezeScheme = false;
            
            _inputField.onEndEdit.RemoveListener(OnEndEdit);
            
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(gameObject);
            
            _buttonToDisableWhenFocused.enabled = true;
            
            _activated = false;
        }

        /// <summary>
        /// Ending the edit returns to navigation mode the same way button 1 does.
        /// </summary>
        private void OnEndEdit(string arg0)
        {
            UnfocusInputFieldForManualInput();
        }

        
        /// <summary>
        /// Only undoes the freeze and the disabled button if manual mode was active. Otherwise
        /// disabling mid-edit would leave the control scheme frozen.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            
            if (!Application.isPlaying)
            {
                return;
            }
            
            if (!_activated)
            {
                return;
            }
            
            ControlSchemeManager.FreezeScheme = false;
            
            _buttonToDisableWhenFocused.enabled = true;
            
            _activated = false;
        }

        private bool TryShowGamepadTextInput()
        {
            return SteamManager.TryShowGamepadTextInput(_inputField);
        }
    }
}
