/*
 * On every enemy turn, adds one to the DataManager PegasusUnlock counter if the white side has
 * both a knight and a promoted piece, and unlocks the gambit once the counter reaches
 * m_TurnToReach.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Pegasus_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_TurnToReach = 10;
        protected override void SubscribeToEvent()
        {
            TurnManager.Instance.OnEnemyTurn += IncreasePegasusUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(TurnManager.Instance)
                TurnManager.Instance.OnEnemyTurn -= IncreasePegasusUnlock;
        }

        private void IncreasePegasusUnlock()
        {
            bool knightIsPresent = false;
            bool piecePromoted = false;
            foreach (BasePieceBehaviour whitePiece in PieceManager.Instance.GetWhitePieces())
            {
                if (whitePiece.GetPieceType() == PieceType.KNIGHT)
                    knightIsPresent = true;
                if (whitePiece.Modifier.IsPromoted)
                    piecePromoted = true;
                // This check sits inside the loop, so the method returns as soon as both flags are
                // set and the counter rises at most once per enemy turn. With the default 10, the
                // tenth qualifying turn calls GambitUnlockManager and destroys this object.
                if (piecePromoted && knightIsPresent)
                {
                    DataManager.Instance.Data.PegasusUnlock++;
                    if (DataManager.Instance.Data.PegasusUnlock >= m_TurnToReach)
                    {
                        GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                        Destroy(this.gameObject);
                        return;
                    }
                    return;
                }
            }
        }
    }
}
