/*
 * Start hooks captures, state changes and gambit sales and reads the saved used flag, so a
 * reloaded run keeps the marker shown. Behave takes the first captured black piece while the stock
 * has room, stores the capturing piece and the prisoner's type and starts CO_Trigger. Trigger
 * grows the used marker and adds the prisoner to the stock at the capturing piece. Board placement
 * and the shop clear both the local and the saved flags.
 */
using DG.Tweening;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    // Once per wave, the first enemy piece the player captures is thrown in the dungeon: it joins the stock as a white piece.
    public class GambitDungeon : BaseGambit
    {
        #region Fields

        [SerializeField] private Transform m_UsedTransform;

        private bool m_Used;
        private BasePieceBehaviour m_HuntingPiece;
        private PieceType m_Prisoner = PieceType.NONE;

        #endregion

        #region Unity Events

        private void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Behave;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Reset;
            SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit += ResetSave;

            // Read from ChessDataManager so the marker matches the saved state at once, without an
            // animation.
            m_Used = SingletonMonoBehaviour<ChessDataManager>.Instance.DungeonGambit_Used;
            if (m_Used)
            {
                m_UsedTransform.localScale = Vector3.one;
            }
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= Behave;
            }
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Reset;
            }
            if (SingletonMonoBehaviour<SellManager>.Instance)
            {
                SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit -= ResetSave;
            }
        }

        #endregion

        #region Behaviour

        private void ResetSave(GambitBehaviour gambit)
        {
            // OnSellGambit fires for any gambit, so only the sale of this object's own
            // GambitBehaviour clears the saved flag; m_Used itself is left unchanged.
            if (gambit == GetComponent<GambitBehaviour>())
            {
                SingletonMonoBehaviour<ChessDataManager>.Instance.DungeonGambit_Used = false;
            }
        }

        private void Reset(State state)
        {
            // Returning from pause or the run info screen keeps the current wave's use.
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.PAUSE) return;
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.RUN_INFO) return;

            if (state == State.BOARD_PLACEMENT || state == State.SHOP)
            {
                m_Used = false;
                SingletonMonoBehaviour<ChessDataManager>.Instance.DungeonGambit_Used = false;
                m_UsedTransform.DOKill();
                m_UsedTransform.DOScale(Vector3.zero, 0.3f);
            }
        }

        private void Behave(BasePieceBehaviour huntingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            if (m_Used) return;
            if (capturedPiece == null || capturedPiece.PieceColor != PieceColor.BLACK) return;
            // With a full stock the capture is not used up: m_Used stays false, so a later capture
            // can still fill the dungeon.
            if (!SingletonMonoBehaviour<StockManager>.Instance.RoomAvailable()) return;

            m_Used = true;
            SingletonMonoBehaviour<ChessDataManager>.Instance.DungeonGambit_Used = true;
            m_HuntingPiece = huntingPiece;
            m_Prisoner = capturedPiece.GetPieceType(true);
            StartCoroutine(CO_Trigger(0.3f));
        }

        public override void Trigger()
        {
            VisualEffect();
            m_UsedTransform.DOKill();
            m_UsedTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);

            // Falls back to the gambit's own position when the capturing piece is gone.
            Vector3 position = m_HuntingPiece != null ? m_HuntingPiece.transform.position : transform.position;
            SingletonMonoBehaviour<StockManager>.Instance.AddPiece(m_Prisoner, position);
        }

        #endregion
    }
}
