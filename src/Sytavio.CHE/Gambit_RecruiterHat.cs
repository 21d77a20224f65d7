/*
 * On each wait, after a chance roll passes, copies a random piece type already in stock as a new
 * stock piece, provided the stock has room and isn't empty. Trigger builds its list of types from
 * white pieces in the scene with InStock set, one entry per piece. So two pawns and a rook give
 * pawns two of the three list entries.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_RecruiterHat : BaseGambit
    {
        [SerializeField] private float m_Numerator = 1;
        [SerializeField] private float m_Denumerator = 2;


        #region INITIALIZE
        private void Start()
        {
            WaitManager.Instance.OnWait += Behave;
        }

        private void OnDestroy()
        {
            if (WaitManager.Instance)
            {
                WaitManager.Instance.OnWait -= Behave;
            }
        }
        #endregion

        #region BEHAVIOUR
        private void Behave()
        {
            if(!ChanceManager.Instance.ComputeChance(m_Numerator,m_Denumerator,"RECRUITER_HAT_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }

            if(!StockManager.Instance.RoomAvailable())
            {
                return;
            }

            // Checked after the roll, so an empty stock can still show Nope.
            if(StockManager.Instance.GetPieceInStockCount() == 0) return;

            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
            List<PieceType> pieces = new List<PieceType>();
            BasePieceBehaviour[] allPieces = FindObjectsOfType<BasePieceBehaviour>();
            foreach (BasePieceBehaviour piece in allPieces)
            {
                if (piece.PieceColor == PieceColor.WHITE)
                {
                    if (piece.InStock)
                    {
                        pieces.Add(piece.GetPieceType());
                    }
                }
            }

            // The index comes from a draw keyed RECRUITER_HAT, bounded by 0 and the list count.
            StockManager.Instance.AddPiece(pieces[ChessDataManager.Instance.GetRandomOccurrence("RECRUITER_HAT" , 0 , pieces.Count)],transform.position);
        }
        #endregion
    }
}
