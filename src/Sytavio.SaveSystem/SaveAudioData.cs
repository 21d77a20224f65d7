/*
 * Declares the control-mode choice and a serializable pairing of a gambit ID with its medals.
 */
using System;
using Sytavio.CHE;

namespace Sytavio.SaveSystem {
	
	public enum ControlType : int
	{
		DRAG_AND_DROP = 0,
		CLICK_TO_MOVE = 1
	}
	
	[Serializable]
	public struct GambitMedalEntry
	{
		public string GambitID;
		public GambitMedal Medals;
	}
}
