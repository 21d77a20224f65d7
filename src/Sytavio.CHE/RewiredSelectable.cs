using UnityEngine.UI;

namespace Sytavio.CHE
{
    // A selectable that gamepad navigation can land on; HoldDuration is how long a gamepad button is held for a long press.
    public class RewiredSelectable : Selectable
    {
        #region Fields

        private static float s_HoldDuration = 0.5f;

        #endregion

        #region Properties

        public static float HoldDuration
        {
            get => s_HoldDuration;
            set => s_HoldDuration = value;
        }

        #endregion
    }
}
