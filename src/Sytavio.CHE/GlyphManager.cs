/*
 * Chooses which controller glyphs to show for the input device in use. GetActiveController picks a
 * Rewired controller from the current control scheme, GetJoystickGuid turns it into a hardware
 * GUID string, and the serialized glyph sets are searched for that GUID, falling back to the
 * default gamepad set. GetGlyphSpriteAsset returns a set's TextMeshPro sprite asset, while
 * GetButtonGlyph resolves one action of player 0 to a single sprite.
 */
using System.Linq;
using Sytavio.Core;
using Rewired;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
	public class GlyphManager : SingletonMonoBehaviour<GlyphManager>
	{
		[SerializeField]
		private GlyphSet[] _glyphSets;

		public TMP_SpriteAsset GetGlyphSpriteAsset()
		{
			Controller activeController = GetActiveController(out bool useKeyboardGlyphs);
			if (activeController == null) return null;
			
			string joystickGuid = GetJoystickGuid(activeController);
			// The first set in array order wins. Under keyboard glyphs that is normally the first
			// keyboard set, but a gamepad set listing the same GUID earlier in the array also
			// matches.
			var glyphSet = _glyphSets.FirstOrDefault(g =>
				(useKeyboardGlyphs && g.IsKeyboard) ||
				(!g.IsKeyboard && g.ControllerGUIDs.Contains(joystickGuid)));
			
			// If no glyphSet was found with a matching ControllerGUID use default
			if (glyphSet == null)
			{
				glyphSet = _glyphSets.FirstOrDefault(g =>
					(useKeyboardGlyphs && g.IsKeyboard) ||
					(!g.IsKeyboard && g.IsDefault));
			}
			
			return glyphSet == null ? null : glyphSet.TmpSpriteAsset;
		}
		
		public Sprite GetButtonGlyph(int action, bool alwaysShowGlyph = false)
		{
			Controller activeController = GetActiveController(out bool useKeyboardGlyphs);
			if (activeController == null) return null;
			
			string joystickGuid = GetJoystickGuid(activeController);
			
			Player player = ReInput.players.GetPlayer(0);
			if (player == null) return null;

			// Only the first element mapped to the action on this controller is used, so an action
			// bound to several buttons shows a single glyph.
			ActionElementMap actionMap = player.controllers.maps.GetFirstElementMapWithAction(activeController, action, true);
			if (actionMap == null) return null;
				
			return GetGlyph(useKeyboardGlyphs, alwaysShowGlyph, joystickGuid, actionMap.elementIdentifierId, actionMap.axisRange);
		}
		
		private Controller GetActiveController(out bool useKeyboardGlyphs)
		{
			useKeyboardGlyphs = false;
			
			if (ReInput.controllers == null) return null;
			
			Controller activeController = ReInput.controllers.GetLastActiveController();
			// Under the gamepad scheme, a keyboard or mouse that was used last is swapped for
			// joystick 0. When no controller was active yet, or the scheme is neither gamepad,
			// mouse nor keyboard, the method returns null.
			if (activeController != null && ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad)
			{
				if (activeController.type != ControllerType.Joystick)
				{
					activeController = ReInput.controllers.GetJoystick(0);
				}
			}
			else if (ControlSchemeManager.CurrentControlScheme == EControlScheme.Mouse || ControlSchemeManager.CurrentControlScheme == EControlScheme.Keyboard)
			{
				activeController = ReInput.controllers.Keyboard;
				useKeyboardGlyphs = true;
			}
			else
			{
				return null;
			}
			
			return activeController;
		}
		
		private string GetJoystickGuid(Controller controller)
		{
			string joystickGuid = controller.hardwareTypeGuid.ToString();

			//Adapt Guid when running on steamDeck
			if (RunsOnSteamDeck() && ReInput.controllers.joystickCount <= 1)
			{
				joystickGuid = "2694f4b9-9d84-4f55-9ee8-78fbba744b7d"; // Steam Input Virtual Controller
			}
			
			return joystickGuid;
		}
		
		private bool RunsOnSteamDeck()
		{
			return false;
		}

		private Sprite GetGlyph(bool keyboard, bool alwaysShowGlyph, string joystickGuid, int elementIdentifierId, AxisRange axisRange)
		{
			// Keyboard glyphs are suppressed unless the caller asks for them, so under mouse or
			// keyboard GetButtonGlyph returns null by default.
			if (!alwaysShowGlyph & keyboard) return null;

			GlyphSet glyphSet = _glyphSets.FirstOrDefault(g =>
				(keyboard && g.IsKeyboard) ||
				(!g.IsKeyboard && g.ControllerGUIDs.Contains(joystickGuid)));

			// If no glyphSet was found with a matching ControllerGUID use default
			if (glyphSet == null)
			{
				glyphSet = _glyphSets.FirstOrDefault(g =>
					(keyboard && g.IsKeyboard) ||
					(!g.IsKeyboard && g.IsDefault));
			}
			
			if (glyphSet != null)
			{
				return glyphSet.GetGlyph(elementIdentifierId, axisRange);
			}
			
			Debug.Log(elementIdentifierId);

			return null;
		}
	}
}
