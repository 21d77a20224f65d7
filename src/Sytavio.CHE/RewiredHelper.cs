using System;
using Rewired;
using UnityEngine;

namespace Sytavio.CHE
{
    public static class RewiredHelper
    {
        #region Public Methods

        // Call once a frame. Follows one press of the action (a button, or a trigger pushed past pressThreshold):
        // onDown when it goes down; true when it completes the press the behaviour asks for:
        // Tap on the way down, Short / Long on release (held less / more than holdDuration),
        // PRESSED_AND_HELD as soon as it has been held for holdDuration.
        public static bool CheckActionUp(Player player, int action, ref bool pressedButton, PressBehaviour pressBehaviour,
            ref float pressedDownTime, float holdDuration, float pressThreshold, Action onDown)
        {
            bool isDown = Mathf.Abs(player.GetAxis(action)) >= pressThreshold;

            if (!pressedButton)
            {
                if (!isDown)
                {
                    return false;
                }

                pressedButton = true;
                pressedDownTime = Time.unscaledTime;
                onDown?.Invoke();
                return (pressBehaviour & PressBehaviour.Tap) != 0;
            }

            // A press already answered while held waits for the release (marked by a negative down time).
            bool answered = pressedDownTime < 0f;
            float heldTime = Time.unscaledTime - pressedDownTime;

            if (isDown)
            {
                if (!answered && pressBehaviour == PressBehaviour.PRESSED_AND_HELD && heldTime >= holdDuration)
                {
                    pressedDownTime = -1f;
                    return true;
                }
                return false;
            }

            pressedButton = false;
            if (answered || pressBehaviour == PressBehaviour.PRESSED_AND_HELD)
            {
                return false;
            }

            PressBehaviour press = heldTime >= holdDuration ? PressBehaviour.Long : PressBehaviour.Short;
            return (pressBehaviour & press) != 0;
        }

        #endregion
    }
}
