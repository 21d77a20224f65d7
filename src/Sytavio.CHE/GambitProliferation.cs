/*
 * Once per round, reacts to the first piece that is moved or placed on the board during play and
 * marks the gambit as used. If that piece is a pawn, a new pawn is added to the stock at this
 * gambit's position after short delays. The used state is mirrored into
 * ChessDataManager.Proliferation_Used so it survives reloading, and m_UsedTransform is scaled up
 * to show it and back down when it is cleared. Entering the shop or board placement clears the
 * state, and selling this gambit clears the saved flag.
 */
using Sytavio.Core;
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitProliferation : BaseGambit
    {
        #region Variables
        [SerializeField] private Transform m_UsedTransform = null;
        private Vector3 m_PositionToSpawn = Vector3.zero;
        private BasePieceBehaviour m_Piece = null;
        /// <summary>
        /// Marks the gambit as spent for the current round; every Behave overload that reacts
        /// checks it first.
        /// </summary>
        private bool m_Used = false;
        #endregion

        #region Functions
        private void Start()
        {
            SingletonMonoBehaviour<PromotionManager>.Instance.PromotePlayerPiece += Behave;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnMove += Behave;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame += Behave;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Reset;
            SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit += ResetSave;
            m_Used = SingletonMonoBehaviour<ChessDataManager>.Instance.Proliferation_Used;
            // When the saved flag was set, the used marker is shown at full scale immediately,
            // without a tween.
            if (SingletonMonoBehaviour<ChessDataManager>.Instance.Proliferation_Used == true)
            {
                SingletonMonoBehaviour<ChessDataManager>.Instance.Proliferation_Used = true;
                m_Used = true;
                m_UsedTransform.localScale = Vector3.one;
            }
        }
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnMove -= Behave;
                SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame -= Behave;
            }
            if (SingletonMonoBehaviour<PromotionManager>.Instance)
            {
                SingletonMonoBehaviour<PromotionManager>.Instance.PromotePlayerPiece -= Behave;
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
        private void Reset(State state)
        {
            // Resuming from pause or run info also changes state, so those transitions do not
            // restore the gambit mid-round.
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.PAUSE) return;
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.RUN_INFO) return;
            // Example: when a round ends and the shop opens, the gambit becomes usable again and
            // its marker shrinks to nothing over 0.3 s.
            if (state == State.SHOP || state == State.BOARD_PLACEMENT)
            {
                m_Used = false;
                SingletonMonoBehaviour<ChessDataManager>.Instance.Proliferation_Used = false;
                // DOKill stops any running scale tween on the marker first, so the shrink does not
                // compete with an earlier grow.
                m_UsedTransform.DOKill();
                m_UsedTransform.DOScale(Vector3.zero, 0.3f);
            }
        }
        private void Behave(Sytavio.CHE.PieceType a)
        {
        }
        private void Behave(BasePieceBehaviour piece)
        {
            if (m_Used) return;
            // Forwards to the two-argument overload, which does not use the tile.
            Behave(piece, null);
        }
        private void Behave(BasePieceBehaviour piece, TileBehaviour a)
        {
            if (m_Used) return;
            // The gambit is spent on the first reported piece of any type, so a non-pawn uses it
            // up without producing anything.
            SingletonMonoBehaviour<ChessDataManager>.Instance.Proliferation_Used = true;
            m_UsedTransform.DOKill();
            m_UsedTransform.DOScale(Vector3.one, 0.3f);
            m_Used = true;
            m_Piece = piece;
            if (piece.GetPieceType(false) == PieceType.PAWN)
            {
                m_PositionToSpawn = this.transform.position;
                StartCoroutine(CO_Effect(0.2f));
                return;
            }
            // When the piece is not a pawn by GetPieceType(false) but is one by
            // GetPieceType(true), and MinirookActivated is set, OnMiniRookDeny is raised instead
            // of spawning a pawn.
            if (piece.GetPieceType(true) == PieceType.PAWN && SingletonMonoBehaviour<GambitManager>.Instance.MinirookActivated)
            {
                SingletonMonoBehaviour<GambitManager>.Instance.OnMiniRookDeny?.Invoke();
            }
        }
        private void ResetSave(GambitBehaviour gambit)
        {
            if (gambit == this.GetComponent<GambitBehaviour>())
                SingletonMonoBehaviour<ChessDataManager>.Instance.Proliferation_Used = false;
        }
        private IEnumerator CO_Effect(float delay)
        {
            yield return new WaitForSeconds(delay);
            // Stock fullness is checked after the delay, so a full stock cancels the spawn while
            // the gambit stays used for the round.
            if (SingletonMonoBehaviour<StockManager>.Instance.GetPieceInStockCount() >= SingletonMonoBehaviour<StockManager>.Instance.GetMaxCount()) yield break;
            VisualEffect();
            if (m_Piece != null) m_Piece.GetComponent<PieceVisualEffect>().ProliferationEffect();
            // Trigger runs 0.7 s later through CO_Trigger and uses the position stored in Behave.
            StartCoroutine(CO_Trigger(0.7f));
        }
        public override void Trigger()
        {
            SingletonMonoBehaviour<StockManager>.Instance.AddPiece(PieceType.PAWN, m_PositionToSpawn, false, false, false, false);
        }
        #endregion
    }
}
