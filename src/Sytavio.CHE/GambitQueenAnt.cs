/*
 * Gives three pawns to stock, at most once per round, when an EnemyManager capture reports a queen
 * as its second piece, or a bishop while PopeEnable is set. The used flag is kept in
 * ChessDataManager.QueenAnt_Used rather than on this component, so Start can show the used marker
 * again after a reload. Moving to BOARD_PLACEMENT or SHOP clears the flag and shrinks the marker,
 * and selling this gambit also clears it. Trigger grows the marker, plays the visual effect twice
 * and adds the pawns at this gambit's position.
 */
using UnityEngine;
using Sytavio.Core;
using DG.Tweening;

namespace Sytavio.CHE
{
    /// <summary>
    /// When a queen is captured, get 3 free pawns
    /// </summary>
    public class GambitQueenAnt : BaseGambit
    {
        /// <summary>
        /// Marker shown at full scale while the effect is spent for the round and scaled to zero
        /// when it resets.
        /// </summary>
        [SerializeField] Transform m_UsedTransform;

        private void Start()
        {
            EnemyManager.Instance.OnCapture += TriggerEffect;
            SellManager.Instance.OnSellGambit += ResetSave;
            GameManager.Instance.onStateChanged += Reset;

            // Sets the scale directly with no tween, so a saved used state shows at once when the
            // scene loads.
            if (ChessDataManager.Instance.QueenAnt_Used)
            {
                m_UsedTransform.localScale = Vector3.one;
            }
        }

        private void OnDestroy()
        {
            // Each manager is tested before unsubscribing, so destruction after that manager is
            // gone skips it instead of dereferencing it.
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Reset;
            }

            if (EnemyManager.Instance)
            {
                EnemyManager.Instance.OnCapture -= TriggerEffect;
            }

            if (SellManager.Instance)
            {
                SellManager.Instance.OnSellGambit -= ResetSave;
            }
        }

        private void ResetSave(GambitBehaviour gambit)
        {
            // Only a sale of the GambitBehaviour on this same GameObject clears the flag; selling
            // any other gambit leaves it set.
            if (gambit == GetComponent<GambitBehaviour>())
            {
                ChessDataManager.Instance.QueenAnt_Used = false;
            }
        }

        private void Reset(State state)
        {
            if (state == State.BOARD_PLACEMENT || state == State.SHOP)
            {
                ChessDataManager.Instance.QueenAnt_Used = false;
                // DOKill stops a grow tween that may still be running, so it cannot override the
                // shrink.
                m_UsedTransform.DOKill();
                m_UsedTransform.DOScale(Vector3.zero, 0.3f);
            }
        }

        private void TriggerEffect(BasePieceBehaviour enemyPiece, BasePieceBehaviour playerPiece, TileBehaviour a)
        {
            if (ChessDataManager.Instance.QueenAnt_Used)
            {
                return;
            }

            // Either case fires: the second piece is a queen, or it is a bishop while PopeEnable
            // is on.
            bool popeProc = playerPiece.GetPieceType() == PieceType.BISHOP && GambitManager.Instance.PopeEnable;
            bool bishopPromotedInQueen = playerPiece.GetPieceType() == PieceType.QUEEN;
            bool proc = bishopPromotedInQueen || popeProc;

            if (proc)
            {
                // The flag is set before the 0.3 second delayed trigger starts, so another capture
                // during the wait returns at the check above.
                ChessDataManager.Instance.QueenAnt_Used = true;
                StartCoroutine(CO_Trigger(0.3f));
            }
        }

        public override void Trigger()
        {
            m_UsedTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);

            VisualEffect();
            VisualEffect();

            for (int i = 0; i < 3; ++i)
            {
                StockManager.Instance.AddPiece(PieceType.PAWN, transform.position, false, false, false);
            }
        }
    }
}
