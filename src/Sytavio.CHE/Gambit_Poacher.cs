/*
 * When an enemy captures a pawn, turns the capture tile into a hunter tile tied to the capturing
 * piece after a 0.2 second delay. If Gambit_Minirook has set MinirookActivated, it raises
 * OnMiniRookDeny instead and skips its own effect. Behave stores the tile and piece in fields that
 * the coroutine and Trigger read later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_Poacher : BaseGambit
    {
        #region INITIALIZE

        private void Start()
        {
            EnemyManager.Instance.OnCapture += Behave;
        }


        private void OnDestroy()
        {
            if (EnemyManager.Instance)
            {
                EnemyManager.Instance.OnCapture -= Behave;
            }
        }
        #endregion

        #region BEHAVIOUR
        /// <summary>
        /// Overwritten by each pawn capture, so a second capture within the delay replaces the tile
        /// and piece for both pending coroutines.
        /// </summary>
        private BasePieceBehaviour m_Piece;
        private TileBehaviour m_Tile;

        private void Behave(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            if (capturedPiece.GetPieceType() != PieceType.PAWN)
            {
                return;
            }

            if (GambitManager.Instance.MinirookActivated)
            {
                GambitManager.Instance.OnMiniRookDeny?.Invoke();
                return;
            }
            m_Tile = tile;
            m_Piece = capturingPiece;
            StartCoroutine(CO_Effect(0.2f));
        }


        IEnumerator CO_Effect(float delay)
        {
            yield return new WaitForSeconds(delay);
            if(m_Tile == null)
            {
                yield break ;
            }
            // A tile that is already mid-change is left alone, and no effect plays for it.
            if(m_Tile.TileVisual.IsModifying)
            {
                yield break ;
            }
            VisualEffect();
            Trigger();
        }

        public override void Trigger()
        {
            m_Piece.VisualEffect.PoacherEffect();
            m_Tile.TurnToHunter(false, m_Piece);

        }





        #endregion
    }
}
