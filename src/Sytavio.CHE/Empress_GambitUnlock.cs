/*
 * On each enemy turn, checks whether the white side has at least one knight and one rook. If it
 * does, it adds one to the DataManager counter and unlocks the gambit once that counter reaches
 * the serialized turn target.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Empress_GambitUnlock : BaseGambitUnlocker
    {
        [UnityEngine.SerializeField] private int m_TurnToReach = 20;

        protected override void SubscribeToEvent()
        {
            SingletonMonoBehaviour<TurnManager>.Instance.OnEnemyTurn += IncreaseBraveKnightUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SingletonMonoBehaviour<TurnManager>.Instance)
                SingletonMonoBehaviour<TurnManager>.Instance.OnEnemyTurn -= IncreaseBraveKnightUnlock;
        }

        private void IncreaseBraveKnightUnlock()
        {
            bool existKnight = false;
            bool existRook = false;
            foreach ( var piece in SingletonMonoBehaviour<PieceManager>.Instance.GetWhitePieces())
            {
                if(piece.GetPieceType().Equals(PieceType.KNIGHT))
                    existKnight = true;
                
                if(piece.GetPieceType().Equals(PieceType.ROOK))
                    existRook = true;
                
                // The check fires as soon as both types have been seen. The returns that follow
                // the increment allow at most one count per enemy turn, and a turn without the
                // pair adds nothing.
                if( existKnight && existRook)
                {
                    DataManager.Instance.Data.EmpressUnlock++;
                    if (DataManager.Instance.Data.EmpressUnlock < m_TurnToReach) return;
                    
                    SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
                    Destroy(gameObject);
                    return;
                }
            }
        }
    }
}
