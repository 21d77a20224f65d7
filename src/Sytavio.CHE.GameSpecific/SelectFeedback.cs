/*
 * Turns an OutlineFilter on as a selection highlight, but only when the gamepad scheme is active.
 * OnEnable syncs the highlight with whether this object is currently selected. OnDisable and
 * OnDeselect clear it under any scheme, so a switch of scheme never leaves an outline on.
 */
using ChocDino.UIFX;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Sytavio.CHE.GameSpecific
{
    public class SelectFeedback : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        [SerializeField] private OutlineFilter _targetOutlines;


        private void OnEnable()
        {
            if (ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad)
            {
                return;
            }
            
            SetHighlight(EventSystem.current.currentSelectedGameObject == gameObject);
        }

        private void OnDisable()
        {
            SetHighlight(false);
        }


        public void OnSelect(BaseEventData eventData)
        {
            if (ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad)
            {
                return;
            }
            
            SetHighlight(true);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            SetHighlight(false);
        }
        
        
        private void SetHighlight(bool active)
        {
            // Looks up a filter on the same GameObject if none was assigned. If there is still
            // none, it logs and does nothing.
            if (_targetOutlines == null)
            {
                _targetOutlines = GetComponent<OutlineFilter>();
            }
            if (_targetOutlines == null)
            {
                Debug.Log("Missing Outline Filter on " + transform.name);
                return;
            }
            
            _targetOutlines.enabled = active;
        }
    }
}
