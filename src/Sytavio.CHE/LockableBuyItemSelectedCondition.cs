/*
 * Condition that is true when the public static SelectedToBuyMonoBehaviour holds a shop item whose
 * Selectable is interactable. Any code may set that field, and CurrentSelectionLockedCondition
 * reads it as well.
 */
using Sytavio.Core;


using UnityEngine;

namespace Sytavio.CHE
{
    [CreateAssetMenu(fileName = "Condition LockableBuyItem Selected", menuName = "Data/Conditions/LockableBuyItemSelected", order = 0)]
    public class LockableBuyItemSelectedCondition : Condition
    {
        public static ToBuyMonoBehaviour SelectedToBuyMonoBehaviour = null;

        public override string _infoText()
        {
            return "Returns true when a shop item is currently selected which can have a lock";
        }

        public override bool IsValid()
        {
            if (SelectedToBuyMonoBehaviour == null)
            {
                return false;
            }

            return SelectedToBuyMonoBehaviour.Selectable.interactable;
        }
    }
}
