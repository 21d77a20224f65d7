/*
 * Raises UnityEvents when a Rewired action of player 0 is pressed on a gamepad. Update polls every
 * frame, and CheckControllerInput applies several gates first: gamepad scheme, an action set, an
 * allowed navigation layer and an allowed current selection. Only then does it hand the press
 * state to RewiredHelper.CheckActionUp.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.Events;

namespace Sytavio.CHE
{
	public class RewiredActionHandler : MonoBehaviour
	{
		/// <summary>
		/// The default 8 makes CheckControllerInput return at once, so a handler left at that value
		/// stays inert.
		/// </summary>
		[SerializeField, ActionIdProperty(typeof(RewiredConsts.Action))]
		private int _inputAction = 8;
		[SerializeField]
		private PressBehaviour _activateOnPressBehaviour = PressBehaviour.Any;
        
		[SerializeField]
		private bool _onlyActivateWhenLayerActive;
		[SerializeField]
		private List<NavigationLayer> _navigationLayers;

		[SerializeField]
		private bool _onlyActivateWhenObjectSelected;
		[SerializeField]
		private List<GameObject> _gameObjectsToBeEnabled;
		
		public UnityEvent OnActionTriggered = new ();
		public UnityEvent OnActionDown = new ();
		
		/// <summary>
		/// Passed by reference to CheckActionUp, so the press state and its timing carry over
		/// between frames.
		/// </summary>
		protected bool _pressedButton = false;
		private float _pressedDownTime = 0.0f;
		
		public int InputAction => _inputAction;

		private void Update()
		{
			CheckControllerInput();
		}

		public void SetRequirements(
			int inputAction = 8,
			PressBehaviour pressBehaviour = PressBehaviour.Any,
			List<GameObject> gameObjectsToBeEnabled = null,
			List<NavigationLayer> navigationLayers = null
		)
		{
			_inputAction = inputAction;
			// Each gate is switched on only when its list has entries, so passing null or an empty
			// list turns that check off.
			_onlyActivateWhenObjectSelected = gameObjectsToBeEnabled != null && gameObjectsToBeEnabled.Count > 0;
			_onlyActivateWhenLayerActive = navigationLayers != null && navigationLayers.Count > 0;
			
			_gameObjectsToBeEnabled = gameObjectsToBeEnabled;
			_navigationLayers = navigationLayers;

			_activateOnPressBehaviour = pressBehaviour;
		}
		
		private void CheckControllerInput()
		{
			if (ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad) return;
			if(_inputAction == 8) return;
			
			if(_onlyActivateWhenLayerActive && !_navigationLayers.Contains(NavigationLayer.CurrentLayer)) return;
			if (_onlyActivateWhenObjectSelected && !_gameObjectsToBeEnabled.Contains(SelectableChangeManager.Instance.CurrentSelection)) return;
			
			// The callback raises OnActionDown. OnActionTriggered fires only when CheckActionUp
			// returns true.
			if (RewiredHelper.CheckActionUp
			    (
				    ReInput.players.GetPlayer(0),
				    _inputAction,
				    ref _pressedButton,
				    _activateOnPressBehaviour,
				    ref _pressedDownTime,
				    RewiredSelectable.HoldDuration,
				    0.8f,
				    () =>
				    {
					    OnActionDown?.Invoke();
				    }
				    )
			   )
			{
				OnActionTriggered?.Invoke();
			}
		}
	}
}
