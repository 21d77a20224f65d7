/*
 * Counts phantom pieces placed on the board in game, reported by SelectionManager's
 * OnPlacePieceOnBoardInGame, in DataManager's data. Once the count passes m_PhantomPieceToLand,
 * m_GambitId is unlocked and this object is destroyed.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Lich_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_PhantomPieceToLand = 10;

        protected override void SubscribeToEvent()
        {
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(SelectionManager.Instance)
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour piece, TileBehaviour arg2)
        {
            // Placements of non-phantom pieces return without counting.
            if (!piece.Modifier.IsPhantom)
                return;

            DataManager.Instance.Data.Lich_Unlock++;
            // The comparison is strict: with the default 10, the eleventh phantom placement
            // unlocks, not the tenth.
            if(DataManager.Instance.Data.Lich_Unlock > m_PhantomPieceToLand)
            {
                GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
            }
        }
    }
}
