/*
 * When a queen, or a bishop while Pope is enabled, is placed on the board in play, turns one
 * random white pawn into a random white piece. Effect gathers the current white pawns into m_Pawns
 * and calls Trigger only if at least one exists. Trigger indexes that list without a check, so it
 * relies on Effect having just filled it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitValkyrie : BaseGambit
    {
        /// <summary>
        /// Reused across placements and cleared at the start of each qualifying Effect call.
        /// </summary>
        private List<BasePieceBehaviour> m_Pawns = new List<BasePieceBehaviour>();

        #region UNITY API
        
        private void Start()
        {
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += Effect;
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= Effect;
        }
        #endregion

        private void Effect(BasePieceBehaviour piece, TileBehaviour __)
        {
            var isPope = piece.GetPieceType() == PieceType.BISHOP && GambitManager.Instance.PopeEnable;
            if (piece.GetPieceType() != PieceType.QUEEN && !isPope)
                return;

            m_Pawns.Clear();
            var hasPawn = false;
            foreach (var instance in PieceManager.Instance.GetWhitePieces())
            {
                if (instance.GetPieceType() == PieceType.PAWN)
                {
                    m_Pawns.Add(instance);
                    hasPawn = true;
                }
	            else if (instance.GetPieceType(true) == PieceType.PAWN && GambitManager.Instance.MinirookActivated)
	            {
		            GambitManager.Instance.OnMiniRookDeny?.Invoke();
	            }
            }
            if (!hasPawn)
                return;
            
            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
            var randomPawn = m_Pawns[ChessDataManager.Instance.GetRandomOccurrence("VALKYRIE", 0, m_Pawns.Count)];
            // Both draws use the key VALKYRIE. The type comes from a draw between bounds 1 and 5
            // and is cast to PieceType.
            var randomIndex = (PieceType)ChessDataManager.Instance.GetRandomOccurrence("VALKYRIE", 1, 5);
            
            // The replacement is spawned at the pawn's position and parented to the pawn tile's
            // anchor. Its start animation is disabled before the Valkyrie effect plays.
            var instantiated = Instantiate(Library.Instance.GetPiece(randomIndex, PieceColor.WHITE), randomPawn.transform.position, Quaternion.identity, randomPawn.CurrentTile.PlaceToPutPieces);
            instantiated.GetComponent<PieceApparitionEffect>().LaunchAnimationAtStart = false;
            instantiated.VisualEffect.ValkyrieEffect();
            // Characteristics are copied from the pawn while it still exists, and only then is the
            // pawn destroyed.
            PieceManager.Instance.CopyPieceCaractericstics(randomPawn, instantiated, randomPawn.CurrentTile);
            Destroy(randomPawn.gameObject);
        }
    }
}
