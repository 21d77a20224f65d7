/*
 * Runs when a rook makes a SelectionManager capture. It rolls an m_Numerator in m_Denumerator
 * chance, 1 in 3 by default, and on a hit checks that the captured piece had no neighbour other
 * than the rook. If both pass and GambitManager is not full, it places a random gambit the player
 * does not yet own into a free gambit place. The new gambit's prefab is found by taking the index
 * of the chosen SO_Gambit in GambitsInfo and reading Gambits at that index, so the two lists must
 * stay in matching order.
 */
using UnityEngine;
using Sytavio.Core;
using DG.Tweening;

namespace Sytavio.CHE
{
    /// <summary>
    /// If captured by a rook alone, spawn a random non-possessed gambit. Chance 1/3
    /// </summary>
    public class GambitScout : BaseGambit
    {
        /// <summary>
        /// Chance inputs passed to ChanceManager under the SCOUT_CHANCE key.
        /// </summary>
        [SerializeField] int m_Numerator = 1;
        [SerializeField] int m_Denumerator = 3;

        BasePieceBehaviour m_Piece;

        private void Start()
        {
            SelectionManager.Instance.OnCapture += Capture;
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnCapture -= Capture;
            }
        }

        private void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            if (capturingPiece.GetPieceType() == PieceType.ROOK)
            {
                // The roll happens before the neighbour test, so the random stream advances on
                // every rook capture, and a failed roll shows Nope even where the neighbour test
                // would also have failed.
                bool proc = ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "SCOUT_CHANCE");

                if (!proc)
                {
                    m_Gambit.Nope();
                    return;
                }

                // Any neighbouring tile that holds a piece other than the rook cancels the effect
                // with no feedback; empty tiles and the rook itself are allowed.
                foreach (var tileBehaviour in capturedPiece.GetNeighbourTiles())
                {
                    if (tileBehaviour.Piece != null)
                    {
                        if (tileBehaviour.Piece != capturingPiece)
                        {
                            return;
                        }
                    }
                }

                m_Piece = capturingPiece;
                StartCoroutine(CO_Trigger(0.3f));
            }
        }

        public override void Trigger()
        {
            //If we proc but no empty space
            if (GambitManager.Instance.IsFull())
            {
                return;
            }

            // The piece effect is skipped when no capturer has been stored, but the gambit still
            // plays its own effect.
            if (m_Piece != null)
            {
                m_Piece.VisualEffect.ScoutEffect();
            }
            VisualEffect();
            GetGambit();
        }

        private void GetGambit()
        {
            GambitPlaceBehaviour gambitPlace = GambitManager.Instance.GetGambitPlace();
            SO_Gambit gambit = GambitLibrary.Instance.GetRandomUnpossessedGambit("SCOUT_GAMBIT");

            // The prefab is spawned at this gambit's position and parented to the place's
            // GambitParent.
            var gambitBehavior = Instantiate(GambitLibrary.Instance.Gambits[GambitLibrary.Instance.GambitsInfo.IndexOf(gambit)],
                transform.position, Quaternion.identity, gambitPlace.GambitParent);

            // The place records the new gambit right away, before any of the tweens below have
            // finished.
            gambitPlace.CurrentGambit = gambitBehavior;

            // The gambit starts at zero scale and grows to full size over 0.3 seconds. After that
            // 0.3 second delay it follows GambitParent for 0.2 seconds.
            gambitBehavior.transform.localScale = Vector3.zero;
            gambitBehavior.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            gambitBehavior.transform.DOFollow(gambitPlace.GambitParent, 0.2f).SetDelay(0.3f);
        }
    }
}
