/*
 * Condition that reports a cached flag about the shop item held in
 * LockableBuyItemSelectedCondition. IsValid only returns the cache. ReevaluateState must be called
 * to recompute it, and it then asks GlyphDisplay to redraw so glyph entries re-check their
 * conditions.
 */
using Sytavio.Core;

using UnityEngine;

namespace Sytavio.CHE
{
    [CreateAssetMenu(fileName = "Condition CurrentSelectionLocked", menuName = "Data/Conditions/CurrentSelectionLocked", order = 0)]
    public class CurrentSelectionLockedCondition : Condition
    {
        /// <summary>
        /// Static, so every asset of this condition shares one value; false until ReevaluateState
        /// first runs.
        /// </summary>
        private static bool _isValid = false;

        public override string _infoText()
        {
            return "Returns true when current selection is locked and lockable";
        }
        public override bool IsValid()
        {
            return _isValid;
        }

        public static void ReevaluateState()
        {
            _isValid = GetIsValid();

            if (GlyphDisplay.Instance == null)
            {
                return;
            }
            GlyphDisplay.Instance.Refresh();

        }

        private static bool GetIsValid()
        {
            ToBuyMonoBehaviour toBuySelected = LockableBuyItemSelectedCondition.SelectedToBuyMonoBehaviour;
            if (toBuySelected == null)
            {
                return false;
            }
            ChessDataManager chessDataManager = ChessDataManager.Instance;
            if (chessDataManager == null)
            {
                return false;
            }

            // The item's sibling index picks a slot. Indices below ShopLockedGambit.Length read
            // that array; otherwise indices of 4 and above give false, and the rest are shifted
            // down by 2 into ShopLockedPiece. For example, index 3 with a gambit array of length 2
            // reads ShopLockedPiece[1]. A slot is valid when its string is null or empty.
            int siblingIndex = toBuySelected.transform.GetSiblingIndex();
            if (siblingIndex >= chessDataManager.ShopLockedGambit.Length)
            {
                if (siblingIndex >= 4)
                {
                    return false;
                }
                siblingIndex -= 2;
                return string.IsNullOrEmpty(chessDataManager.ShopLockedPiece[siblingIndex]);
            }

            return string.IsNullOrEmpty(chessDataManager.ShopLockedGambit[siblingIndex]);
        }
    }
}
