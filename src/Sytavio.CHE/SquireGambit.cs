using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class SquireGambit : BaseGambit
    {
        #region PRIVATE_FIELDS
        
        private BasePieceBehaviour m_Piece;
        
        #endregion

        #region PRIVATE_METHODS

        private void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnMove += Behave;
        }

        private void OnDestroy()
        {
            // The selection manager may already be destroyed when this object is, so unsubscribe
            // only if it still exists.
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnMove -= Behave;
            }
        }
        
        private void Behave(BasePieceBehaviour piece, TileBehaviour tile)
        {
            // The roll happens on every move, before the piece type is checked, so a failed roll
            // calls Nope for any moved piece.
            if (!SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(1, 2, "SQUIRE_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }
            
            bool isKnight = piece.GetPieceType() == PieceType.KNIGHT;
            // A promoted piece counts as a knight only while the Pegasus gambit is active.
            bool isPony = piece.Modifier.IsPromoted && SingletonMonoBehaviour<GambitManager>.Instance.PegasusActivated;
            
            if (!isKnight && !isPony) return;

            // The first neighbouring pawn triggers the gambit once and ends the scan. The minirook
            // deny event can fire for each occupied neighbour checked before that pawn.
            foreach (TileBehaviour t in piece.GetNeighbourTiles())
            {
                if (t.Piece != null && t.Piece.GetPieceType() == PieceType.PAWN) 
                {
                    // Kept so Trigger can play the squire effect on this piece after the coroutine
                    // delay.
                    m_Piece = piece;
                    StartCoroutine(CO_Trigger(0.3f));
                    return;
                }

                if (t.Piece != null && piece.GetPieceType(realType:true) == PieceType.NONE &&
                    SingletonMonoBehaviour<GambitManager>.Instance.MinirookActivated)
                {
                    SingletonMonoBehaviour<GambitManager>.Instance.OnMiniRookDeny?.Invoke();
                }
            }
            
        }

        public override void Trigger()
        {
            VisualEffect();
            if (m_Piece != null) m_Piece.VisualEffect.SquireEffect();
            SingletonMonoBehaviour<EnemyManager>.Instance.SkipTurn();
        }
        #endregion
    }
}
