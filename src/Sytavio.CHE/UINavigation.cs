/*
 * Manages which UI panel has controller focus. Each NavigationLayer registers itself in the static
 * Layers list when enabled and becomes CurrentLayer, so the list acts as a stack: disabling a
 * layer removes it and hands focus back to the last remaining entry. SetCurrentLayer clears the
 * EventSystem selection, starts the new layer's delayed selection, deselects the old layer and
 * raises the static events. Sub-layers stay out of the list until SelectSubLayer pushes them.
 * NavigationLayerSelectionHelper can override a layer's initial choice with its own list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Sytavio.Core;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class NavigationLayer : MonoBehaviour
    {
        public static readonly List<NavigationLayer> Layers = new ();
        
        //The object in this layer that is selected first with controller
        public Selectable FirstSelected;
        [SerializeField] private bool _rememberLastSelection;
        [SerializeField] private bool _isSubLayer;
        [SerializeField] private bool _blockQuickNavigation;
        [SerializeField] private bool _gatherSelectables;
        [SerializeField] private GlyphSelection _glyphSelection;
        [SerializeField] private CanvasGroup _canvasGroup;
        private CanvasGroup CanvasGroup
        {
            get
            {
                // Lazy Loading to prevent nullreference if object is disabled at start
                if (_canvasGroup == null && !TryGetComponent(out _canvasGroup))
                {
                    // Used only when no CanvasGroup is assigned or attached. ignoreParentGroups
                    // keeps a parent group from overriding this layer's interactable flag.
                    _canvasGroup = gameObject.AddComponent<CanvasGroup>();
                    _canvasGroup.ignoreParentGroups = true;
                }

                return _canvasGroup;
            }
        }
        
        private bool _justBecameActive;

        public static event Action OnCurrentLayerChanged;
        public static event Action OnPreLayerChange;
        
        public event Action OnLayerSelected;
        public event Action OnLayerDeselected;
        
        // Accessors
        public bool JustBecameActive => _justBecameActive;
        public bool GatherSelectables => _gatherSelectables;
        public bool RememberLastSelection => _rememberLastSelection;
        public bool BlockQuickNavigation => _blockQuickNavigation;
        public GlyphSelection GlyphSelection	=> _glyphSelection;

        private GameObject _lastSelectedGameObject;
        public GameObject LastSelectedGameObject
        {
            get => _lastSelectedGameObject;
            set => _lastSelectedGameObject = value;
        }
        
        private Selectable[] _selectablesUnderLayer;
        public Selectable[] SelectablesUnderLayer => _selectablesUnderLayer;
        public static NavigationLayer CurrentLayer;
        private static NavigationLayer _subLayer;
        public static NavigationLayer SubLayer
        {
            get => _subLayer;
            set
            {
                Debug.Log($"Changing Sublayer from {SubLayer} to {value}");
                _subLayer = value;
            }
        }
        public bool Interactable
        {
            get => CanvasGroup.interactable;
            set => CanvasGroup.interactable = value;
        }

        [SerializeField] private bool _enforce;
        private bool _tooltipStateBeforeEnable;

        public void OnEnable()
        {
            _justBecameActive = true;
            // A sub-layer only records itself as SubLayer. It is not pushed or made current until
            // SelectSubLayer, and it never subscribes to control scheme changes.
            if (_isSubLayer)
            {
                SubLayer = this;
                return;
            }
	        
            Layers.Add(this);
            SetCurrentLayer(this);
	        
            ControlSchemeManager.OnControlSchemeChanged += OnControlSchemeChanged;
        }
        
        public void OnDisable()
        {
            ControlSchemeManager.OnControlSchemeChanged -= OnControlSchemeChanged;
            
            // Skipped outside play mode, so disabling objects in the editor leaves the static list
            // and CurrentLayer untouched.
            if (!Application.isPlaying) return;
            
            EscapeLayer();
            
            StopAllCoroutines();
        }

        public void Update()
        {
            if (ShouldEnforce())
            {
				SetCurrentLayer(this);
            }
            
            
            // Restores focus on the current layer when player 0 presses any button while the
            // EventSystem has nothing selected.
            if (this == CurrentLayer && ReInput.players.GetPlayer(0).GetAnyButton() && EventSystem.current.currentSelectedGameObject == null)
            {
                SelectLayer();
            }
        }

        private bool ShouldEnforce()
        {
            // An enforced layer takes focus back every frame. It does not when it already has
            // focus, when the game is in PAUSE, RUN_INFO or SETTINGS, or when the current layer is
            // enforced as well. With no current layer it always takes focus.
            if (!_enforce) return false;
            if (CurrentLayer == null) return true;
            if (CurrentLayer == this) return false;
            if (GameManager.Instance.CurrentState == State.PAUSE) return false;
            if (GameManager.Instance.CurrentState == State.RUN_INFO) return false;
            if (GameManager.Instance.CurrentState == State.SETTINGS) return false;
            if (CurrentLayer._enforce) return false;
            
            return true;
        }

        public static bool IsCurrentLayer(GameObject gameObject) => CurrentLayer != null && CurrentLayer.gameObject == gameObject;
        
        public static void SetCurrentLayer(NavigationLayer layer)
        {
            NavigationLayer prevLayer = CurrentLayer;
            // Setting the same layer again does nothing, so no events fire and the selection is
            // kept.
            if (prevLayer != layer)
            {
                OnPreLayerChange?.Invoke();
                
                CurrentLayer = layer;
                // Clear the active button in case a new hover state was setup and not cleared

                if (EventSystem.current != null)
                {
                    // Cleared before the new layer selects, so a selection from the old layer does
                    // not stay highlighted while the new one waits out its delay.
                    EventSystem.current.SetSelectedGameObject(null);
                }
                    
                if(CurrentLayer != null)
                {
                    CurrentLayer.SelectLayer();
                }

                if (prevLayer != null)
                {
                    // The old layer is deselected after CurrentLayer already points to the new
                    // one, so its OnSelectionChanged handler ignores any further changes.
                    prevLayer.DeselectLayer();
                }
                
                OnCurrentLayerChanged?.Invoke();
            }
        }

        public static void SelectSubLayer()
        {
            if (_subLayer == null) return;
            if (!_subLayer.gameObject.activeInHierarchy) return;
            
            // Reached only when the sub-layer is active. It is pushed like a normal layer so that
            // EscapeLayer can pop it later.
            Layers.Add(_subLayer);
            SetCurrentLayer(_subLayer);
        }

        public static void EscapeSubLayer()
        {
            if (CurrentLayer == null) return;
            if (CurrentLayer == _subLayer)
            {
                CurrentLayer.EscapeLayer();
            }
            else if (_subLayer == null) return;
            else
            {
                Debug.Log($"EscapingSubLayer does Not work - sublayer {_subLayer} is not current active Layer: Active Layer {CurrentLayer.gameObject.name}", CurrentLayer);
            }
        }

        public void RegatherSelectables()
        {
            StartCoroutine(GetSelectablesOfLayer());
        }

        public void SelectLayer()
        {
            CanvasGroup.interactable = true;
            // StartCoroutine needs an active GameObject, so an inactive layer only becomes
            // interactable.
            if (gameObject.activeInHierarchy)
                StartCoroutine(SelectLayerDelayed());
        }
        
        public void DeselectLayer()
        {
            if (_rememberLastSelection && SelectableChangeManager.Instance != null)
            {
                _lastSelectedGameObject = SelectableChangeManager.Instance.CurrentSelection;
            }
            
            // Under mouse or keyboard the old layer stays interactable for the pointer; only the
            // gamepad scheme locks it.
            CanvasGroup.interactable = ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad;
            
            gameObject.SendMessage ("OnLayerDeselected", SendMessageOptions.DontRequireReceiver);
            
            SelectableChangeManager.OnSelectionChanged -= OnSelectionChanged;
            
            OnLayerDeselected?.Invoke();
        }
        
        public void EscapeLayer()
        {
            if(Layers.Contains(this))
                Layers.Remove(this);
            
            // Focus returns to the most recently added layer still in the list. If the list is
            // empty, focus goes to none, which also clears the selection.
            if (CurrentLayer == this && Application.isPlaying)
                SetCurrentLayer(Layers.LastOrDefault());
        }
        
        IEnumerator SelectLayerDelayed()
        {
            // A real-time wait, so it also passes while Time.timeScale is 0. Afterwards the layer
            // checks that it is still current, since another layer may have taken over in the
            // meantime.
            yield return new WaitForSecondsRealtime(0.02f);
            
            if (CurrentLayer != this)  yield break;

            if (FirstSelected != null || _rememberLastSelection)
            {
                if (ControlSchemeManager.CurrentControlScheme != EControlScheme.Mouse)
                {
                    // The gamepad always auto-selects. The keyboard skips auto-selection the first
                    // time after the layer was enabled. _justBecameActive is only cleared here, so
                    // under the mouse scheme it stays set.
                    bool autoSelect = (ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad || (ControlSchemeManager.CurrentControlScheme == EControlScheme.Keyboard && !_justBecameActive));
                    _justBecameActive = false;

                    if (autoSelect)
                    {
                        SelectObject();
                    }
                }
            }

            gameObject.SendMessage ("OnLayerSelected", SendMessageOptions.DontRequireReceiver);
            
            // Removing before adding keeps a single subscription when the layer is selected
            // repeatedly.
            SelectableChangeManager.OnSelectionChanged -= OnSelectionChanged;
            SelectableChangeManager.OnSelectionChanged += OnSelectionChanged;
            
            if (_gatherSelectables)
            {
                StartCoroutine(GetSelectablesOfLayer());
            }
            
            OnLayerSelected?.Invoke();
        }
        
        public IEnumerator GetSelectablesOfLayer()
        {
            // Waits one frame before collecting. Passing false to GetComponentsInChildren leaves
            // out inactive children.
            yield return null;
            
            Selectable[] selectablesOfLayer = GetComponentsInChildren<Selectable>(false);
            _selectablesUnderLayer = selectablesOfLayer;
        }
        
        private void SelectObject()
        {
            // The order of preference is the remembered selection, then FirstSelected, then the
            // first usable direct child when FirstSelected's own object is inactive. If none of
            // these apply, nothing is selected.
            if (_rememberLastSelection && _lastSelectedGameObject != null && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(_lastSelectedGameObject);
            }
            else if (FirstSelected != null)
            {
                // Only activeSelf is checked, so a FirstSelected under an inactive parent, or one
                // that is not interactable, is still selected.
                if (!FirstSelected.gameObject.activeSelf)
                {
                    Selectable first = FindNextSelectableInHierarchy();
                    if (first != null)
                    {
                        first.Select();
                    }
                    else
                    {
                        Debug.Log("No Fallback Selectable found");
                    }
                }
                else
                { 
                    FirstSelected.Select();
                }
            }
        }

        private Selectable FindNextSelectableInHierarchy()
        {
            // Scans only direct children, in sibling order, and returns the first active,
            // interactable Selectable.
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Selectable sel = child.gameObject.GetComponent<Selectable>();
                    if (sel != null)
                    {
                        if (sel.IsInteractable())
                        {
                            return sel;
                        }
                    }
                }
            }

            return null;
        }
		
        private void OnControlSchemeChanged(EControlScheme scheme)
        {
            if (CurrentLayer != this) return;
            
            // Switching to gamepad re-runs selection. Any other scheme deselects, which leaves the
            // layer interactable for the pointer.
            if (scheme == EControlScheme.Gamepad)
            {
                SelectLayer();
            }
            else
            {
                DeselectLayer();
            }
        }

        // Update to the current Object too be remembered here
        void OnSelectionChanged(GameObject obj)
        {
            if (CurrentLayer != this) return;
            
            // Recorded whether or not _rememberLastSelection is set; SelectObject only uses it
            // when that flag is on.
            _lastSelectedGameObject = obj;
        }
    }

    public class NavigationLayerSelectionHelper : MonoBehaviour
    {
        [SerializeField] private bool _selectOnStart = true;
        [SerializeField] private List<Selectable> _chooseSelectableOnStart;
        
        private NavigationLayer _navigationLayer;
        
        private void Awake()
        {
            // Without a NavigationLayer on the same object, the helper disables itself, so Start
            // never runs its selection.
            if (!TryGetComponent(out _navigationLayer))
            {
                enabled = false;
                return;
            }
            
            _navigationLayer.OnLayerSelected += OnLayerSelected;
        }

        void Start()
        {
            if (_selectOnStart)
            {
                StartCoroutine(SelectFirstOfList());
            }
        }
        
        private void OnDestroy()
        {
            if (_navigationLayer == null) return;
            
            _navigationLayer.OnLayerSelected -= OnLayerSelected;
        }

        /// <summary>
        /// Runs on every layer selection, even when _selectOnStart is false.
        /// </summary>
        private void OnLayerSelected()
        {
            StartCoroutine(SelectFirstOfList());
        }

        IEnumerator SelectFirstOfList()
        {
            // OnLayerSelected fires after the layer's own SelectObject, so selecting here one
            // frame later replaces that choice.
            yield return null;
            
            foreach (Selectable sel in _chooseSelectableOnStart)
            {
                // Takes the first entry that is active, interactable and not in Navigation.None
                // mode. If no entry qualifies, the current selection is left as it was.
                if (sel.gameObject.activeInHierarchy && sel.IsInteractable())
                {
                    if (sel.navigation.mode != Navigation.Mode.None)
                    {
                        sel.Select();
                        yield break;
                    }
                }
            }
        }
    }
}
