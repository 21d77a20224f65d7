/*
 * Holds the glyph data for one input device family and maps a Rewired element to a sprite. A set
 * stands for the keyboard, for gamepads listed by GUID, or for the default gamepad fallback.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
	[CreateAssetMenu(menuName = "Data/Glyphset", fileName = "Glyphset")]
	public class GlyphSet : ScriptableObject
	{
		public bool IsKeyboard;
		public string[] ControllerGUIDs;
		public bool IsDefault;
		public TMP_SpriteAsset TmpSpriteAsset;

		public List<ButtonGlyph> Glyphs = new ();

		public Sprite GetGlyph(int elementIdentifierId, AxisRange axisRange)
		{
			if (Glyphs == null) return null;

			ButtonGlyph buttonGlyph = null;
			// Keyboard entries are matched by Unity KeyCode, converted from the element id through
			// Rewired's keyboard, while gamepad entries compare element ids directly. In both
			// cases the first matching entry wins.
			if ( IsKeyboard)
			{
				KeyCode key = ReInput.controllers.Keyboard.GetKeyCodeById(elementIdentifierId);
				buttonGlyph = Glyphs.FirstOrDefault(g => g.Key == key);
			}
			else
			{
				buttonGlyph = Glyphs.FirstOrDefault(g => g.ElementIdentifierId == elementIdentifierId);
			}

			return buttonGlyph != null ? buttonGlyph.GetGlyph(axisRange) : null;
		}
	}

	[System.Serializable]
	public class ButtonGlyph
	{
		public bool IsKey;
		public int ElementIdentifierId;
		public KeyCode Key;
		
		public Sprite Glyph;
		
		// Axis buttons
		public bool IsAxis;
		public Sprite GlyphPos;
		public Sprite GlyphNeg;
		
		public Sprite GetGlyph(AxisRange axisRange)
		{
			// A positive or negative range falls back to Glyph unless IsAxis is set and the
			// matching directional sprite exists. Any other range yields null.
			return axisRange switch
			{
				AxisRange.Full => Glyph,
				AxisRange.Positive => GlyphPos != null && IsAxis ? GlyphPos : Glyph,
				AxisRange.Negative => GlyphNeg != null && IsAxis ? GlyphNeg : Glyph,
				_ => null
			};
		}
	}
}
