/*
 * Once per round, on the first piece move or wait action, protects every white rook on the board
 * that is not in stock and plays their protector effect. The used state is kept both in m_Used and
 * in ChessDataManager.Protector_Used, and m_UsedTransform is scaled to one to show it. Entering
 * board placement clears both and shrinks the marker. Selling this gambit clears only the saved
 * flag.
 */
using Sytavio.Core;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitProtector : BaseGambit
    {
        #region Variables
        [SerializeField] private Transform m_UsedTransform = null;
        private bool m_Used = false;
        #endregion

        #region Functions
        private void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnMove += Effect;
            SingletonMonoBehaviour<WaitManager>.Instance.OnWait += Effect;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Reset;
            SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit += ResetSave;
            // RESTORE SAVE
            if (SingletonMonoBehaviour<ChessDataManager>.Instance.Protector_Used || (SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.INGAME && DataManager.Instance.Data.RoundCount > 0))
            {
                // This branch runs when the saved flag is set, or when the gambit starts during
                // play with RoundCount above zero. In the second case the gambit counts as spent
                // for this round even though it never fired.
                SingletonMonoBehaviour<ChessDataManager>.Instance.Protector_Used = true;
                m_Used = true;
                m_UsedTransform.localScale = Vector3.one;
            }
        }
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnMove -= Effect;
            }
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Reset;
            }
            if (SingletonMonoBehaviour<SellManager>.Instance)
            {
                SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit -= ResetSave;
            }
            if (SingletonMonoBehaviour<WaitManager>.Instance)
            {
                SingletonMonoBehaviour<WaitManager>.Instance.OnWait -= Effect;
            }
        }
        private void ResetSave(GambitBehaviour gambit)
        {
            if (gambit == this.GetComponent<GambitBehaviour>())
                SingletonMonoBehaviour<ChessDataManager>.Instance.Protector_Used = false;
        }

        private void Reset(State state)
        {
            // Only entering board placement makes the gambit usable again; other state changes,
            // including the shop, leave it spent.
            if (state == State.BOARD_PLACEMENT)
            {
                m_Used = false;
                SingletonMonoBehaviour<ChessDataManager>.Instance.Protector_Used = false;
                m_UsedTransform.DOKill();
                m_UsedTransform.DOScale(Vector3.zero, 0.3f);
            }
        }
        /// <summary>
        /// The move handler ignores its piece and tile, and the wait handler below has no
        /// arguments; both mark the gambit used and protect rooks in the same way.
        /// </summary>
        private void Effect(BasePieceBehaviour piece, TileBehaviour tileBehaviour)
        {
            if (m_Used) return;
            SingletonMonoBehaviour<ChessDataManager>.Instance.Protector_Used = true;
            m_UsedTransform.DOKill();
            m_UsedTransform.DOScale(Vector3.one, 0.3f);
            m_Used = true;
            Trigger();
        }
        private void Effect()
        {
            if (m_Used) return;
            SingletonMonoBehaviour<ChessDataManager>.Instance.Protector_Used = true;
            m_UsedTransform.DOKill();
            m_UsedTransform.DOScale(Vector3.one, 0.3f);
            m_Used = true;
            Trigger();
        }
        public override void Trigger()
        {
            bool activate = false;
            // Every BasePieceBehaviour in the scene is scanned on each call, and pieces in stock,
            // non-rooks and non-white pieces are skipped.
            foreach (var piece in FindObjectsOfType<BasePieceBehaviour>())
            {
                if (piece.InStock) continue;
                if (piece.GetPieceType(false) != PieceType.ROOK) continue;
                if (piece.PieceColor != PieceColor.WHITE) continue;
                activate = true;
                piece.VisualEffect.ProtectorEffect();
                piece.Modifier.Protect();
            }
            // With no qualifying rook, the gambit is still marked used, but its own visual effect
            // is not played.
            if (activate) VisualEffect();
        }
        #endregion
    }
}
