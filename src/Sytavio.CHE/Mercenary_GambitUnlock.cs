/*
 * On every move reported by SelectionManager, checks whether a moved rook has a king on a
 * neighbouring tile, or any piece at all when the anarchist gambit is on. Each qualifying move
 * adds one to a counter in DataManager's data, and the inherited Unlock runs once the count
 * reaches m_TimeToPutARookNextToAKing.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Mercenary_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_TimeToPutARookNextToAKing = 5;

        protected override void SubscribeToEvent()
        {
            SelectionManager.Instance.OnMove += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(SelectionManager.Instance)
                SelectionManager.Instance.OnMove -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour piece, TileBehaviour tile)
        {
            if (piece.GetPieceType() != PieceType.ROOK)
                return;

            foreach(var neighbour in piece.GetNeighbourTiles())
            {
                // Empty neighbour tiles are skipped.
                if(neighbour.Piece != null)
                {
                    // With anarchist enabled, any occupied neighbour qualifies, whichever side it
                    // belongs to.
                    if(neighbour.Piece.GetPieceType() == PieceType.KING || GambitManager.Instance.AnarchistEnable)
                    {
                        // The counter rises at most once per move. Either the return or the break
                        // leaves the loop after the first qualifying neighbour, so a rook beside
                        // two kings still counts once.
                        DataManager.Instance.Data.Mercenary_Unlock++;
                        if (DataManager.Instance.Data.Mercenary_Unlock < m_TimeToPutARookNextToAKing)
                            return;
                        
                        Unlock();
                        break;
                    }
                }
            }
        }
    }
}
