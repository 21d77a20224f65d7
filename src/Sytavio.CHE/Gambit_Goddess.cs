/*
 * Lets the first pawn move or pawn capture of a round spend the gambit, once per round.
 * GambitManager.GoddessActivated is true while the gambit is unspent and false once spent, and
 * ChessDataManager.Goddess_Used saves the spent state so Start can restore it. Reset rearms it
 * when the shop or board placement begins, and selling the gambit clears the saved flag.
 */
using DG.Tweening;
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_Goddess : BaseGambit
    {
        [SerializeField] Transform m_UsedTransform;
        bool m_Used;

        private void Start()
        {
            // Each event subscribes the Behave overload matching its delegate: the two-argument
            // form for OnMove and the three-argument form for OnCapture.
            SelectionManager.Instance.OnMove += Behave;
            SelectionManager.Instance.OnCapture += Behave;
            GameManager.Instance.onStateChanged += Reset;
            SellManager.Instance.OnSellGambit += ResetSave;
            m_Used = ChessDataManager.Instance.Goddess_Used;
            // A spent gambit restored from save shows its marker at full scale at once, without a
            // tween, and keeps GoddessActivated off.
            if (m_Used)
            {
                ChessDataManager.Instance.Goddess_Used = true;
                m_UsedTransform.localScale = Vector3.one;
                GambitManager.Instance.GoddessActivated = false;
            }
            else
            {
                GambitManager.Instance.GoddessActivated = true;
            }
        }
        private void OnDestroy()
        {
            if (GambitManager.Instance)
            {
                GambitManager.Instance.GoddessActivated = false;
            }
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnMove -= Behave;
                SelectionManager.Instance.OnCapture -= Behave;
            }
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Reset;
            }
            if (SellManager.Instance)
            {
                SellManager.Instance.OnSellGambit -= ResetSave;
            }
        }
        private void Reset(State state)
        {
            if (GameManager.Instance.PreviousState == State.PAUSE)
            {
                return; // So it doesn't go back to initial state after resume
            }
            if (GameManager.Instance.PreviousState == State.RUN_INFO)
            {
                return; // So it doesn't go back to initial state after resume
            }
            // Returns from pause and run info are skipped above, so only a real shop or board
            // placement rearms it; DOKill stops a running show tween before the marker shrinks.
            if (state == State.SHOP || state == State.BOARD_PLACEMENT)
            {
                m_Used = false;
                GambitManager.Instance.GoddessActivated = true;
                ChessDataManager.Instance.Goddess_Used = false;
                m_UsedTransform.DOKill();
                m_UsedTransform.DOScale(Vector3.zero, 0.3f);
            }
        }
        private void Behave(BasePieceBehaviour playerPiece, BasePieceBehaviour a, TileBehaviour __)
        {
            if (m_Used)
            {
                return;
            }
            // Only the moving player piece is checked; the captured piece and tile are ignored,
            // and once m_Used is set nothing fires until Reset.
            if (playerPiece.GetPieceType() == PieceType.PAWN)
            {
                Trigger();
            }
        }

        private void Behave(BasePieceBehaviour playerPiece, TileBehaviour a)
        {
            if (m_Used)
            {
                return;
            }
            if (playerPiece.GetPieceType() == PieceType.PAWN)
            {
                Trigger();
            }
        }

        public override void Trigger()
        {
            VisualEffect();
            m_Used = true;
            ChessDataManager.Instance.Goddess_Used = true;
            m_UsedTransform.DOKill();
            m_UsedTransform.DOScale(Vector3.one, 0.3f);
            GambitManager.Instance.GoddessActivated = false;
        }
        private void ResetSave(GambitBehaviour gambit)
        {
            if (gambit == GetComponent<GambitBehaviour>())
            {
                ChessDataManager.Instance.Goddess_Used = false;
            }
        }
    }
}
