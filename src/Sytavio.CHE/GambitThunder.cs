/*
 * When SelectionManager reports a capture by a pawn, makes the enemy skip a turn and plays pawn
 * and gambit visuals. Behave calls Trigger directly and also starts the base CO_Trigger coroutine.
 * CO_VisualAnimationEffect plays the thunder effect on the stored pawn after 0.2 seconds.
 */
using System.Collections;
using Sytavio.Audio;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitThunder : BaseGambit
    {
        private BasePieceBehaviour m_PawnPiece;
        #region UNITY API
        
        private void Start()
        {
            SelectionManager.Instance.OnCapture += Behave;
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
                SelectionManager.Instance.OnCapture -= Behave;
        }

        private void Behave(BasePieceBehaviour piece, BasePieceBehaviour _, TileBehaviour __)
        {
            // The plain GetPieceType() must report a pawn. A piece that reports pawn only through
            // GetPieceType(true) instead raises OnMiniRookDeny, and only while Minirook is active.
            if (piece.GetPieceType() == PieceType.PAWN)
            {
                // Stored so the delayed visual coroutine can reach the pawn.
                m_PawnPiece = piece;
                Trigger();
                StartCoroutine(CO_Trigger(0.3f));
                StartCoroutine(CO_VisualAnimationEffect(0.2f));
            }
	        else if (piece.GetPieceType(true) == PieceType.PAWN && GambitManager.Instance.MinirookActivated)
			{
				GambitManager.Instance.OnMiniRookDeny?.Invoke();
			}
        }

        private IEnumerator CO_VisualAnimationEffect(float delay)
        {
            yield return new WaitForSeconds(delay);
            m_PawnPiece.VisualEffect.ThunderEffect();
            VisualEffect();
        }

        #endregion

        public override void Trigger()
        {
            EnemyManager.Instance.SkipTurn();
        }
    }
}
