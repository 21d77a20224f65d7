/*
 * When a queen, or a bishop while Pope is enabled, captures on a black tile, turns one random
 * non-black pawn into a random white piece. Capture scans the scene and fills m_Pawns. It starts
 * the base CO_Trigger coroutine only if a pawn was found. Trigger then draws from that list, so it
 * relies on the list filled by the latest qualifying capture.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitWitch : BaseGambit
    {
        /// <summary>
        /// Shared between Capture and Trigger, and cleared only when a capture qualifies.
        /// </summary>
        private List<BasePieceBehaviour> m_Pawns = new List<BasePieceBehaviour>();

        #region UNITY API
        
        private void Start()
        {
            SelectionManager.Instance.OnCapture += Capture;
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
                SelectionManager.Instance.OnCapture -= Capture;
        }
        #endregion
        
        private void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            var hasPawn = false;
            var isPope = capturingPiece.GetPieceType() == PieceType.BISHOP && GambitManager.Instance.PopeEnable;
            if ((capturingPiece.GetPieceType() == PieceType.QUEEN || isPope) && TileManager.Instance.GetTileColor(tile.TileColor) == TileColor.BLACK)
            {
                m_Pawns.Clear();
                // FindObjectsOfType returns the active objects of the type in the scene, so the
                // search is not limited to the board grid.
                foreach (var instance in FindObjectsOfType<BasePieceBehaviour>())
                {
                    if (instance == null)
                        continue;
                    // Only black pieces are excluded, so any other color counts.
                    if (instance.PieceColor == PieceColor.BLACK)
                        continue;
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
                StartCoroutine(CO_Trigger(0.3f));
            }
        }

        public override void Trigger()
        {
            VisualEffect();
            var randomPawn = m_Pawns[ChessDataManager.Instance.GetRandomOccurrence("WITCH", 0, m_Pawns.Count)];
            // Both draws use the key WITCH. The type comes from a draw between bounds 1 and 5 and
            // is cast to PieceType.
            var randomIndex = (PieceType)ChessDataManager.Instance.GetRandomOccurrence("WITCH", 1, 5);
            
            var instantiated = Instantiate(Library.Instance.GetPiece(randomIndex, PieceColor.WHITE), randomPawn.transform.position, Quaternion.identity, randomPawn.CurrentTile.PlaceToPutPieces);
            instantiated.GetComponent<PieceApparitionEffect>().LaunchAnimationAtStart = false;
            instantiated.VisualEffect.WitchEffect();
            // Characteristics move to the new piece on the pawn's tile before the pawn is
            // destroyed.
            PieceManager.Instance.CopyPieceCaractericstics(randomPawn, instantiated, randomPawn.CurrentTile);
            Destroy(randomPawn.gameObject);
        }
    }
}
