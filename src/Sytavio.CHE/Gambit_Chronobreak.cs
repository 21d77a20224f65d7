/*
 * Grants one benediction per round. The first move or in-game placement after a reset applies
 * Benediction to that piece, while a player-turn event spends the charge with no effect. The used
 * state is mirrored in ChessDataManager.Chronobreak_Used, and m_UsedTransform scales up as a spent
 * marker. Entering the shop or board placement rearms it, and selling this gambit clears the saved
 * flag.
 */
using DG.Tweening;
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_Chronobreak : BaseGambit
    {
        /// <summary>
        /// Serialized, but overwritten in Start from the saved flag.
        /// </summary>
        [SerializeField] private bool m_Used = false;

        private BasePieceBehaviour m_Piece;

        [SerializeField] private Transform m_UsedTransform;

        private void Start()
        {
            SelectionManager.Instance.OnMove += Behave;
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += Behave;

            TurnManager.Instance.OnPlayerTurn += Fail;
            GameManager.Instance.onStateChanged += Reset;

            SellManager.Instance.OnSellGambit += ResetSave;

            m_Used = ChessDataManager.Instance.Chronobreak_Used;

            // Acquiring the gambit while the state is already INGAME starts it spent until the
            // next reset.
            if (ChessDataManager.Instance.Chronobreak_Used
                || GameManager.Instance.CurrentState == State.INGAME)
            {
                ChessDataManager.Instance.Chronobreak_Used = true;
                m_Used = true;
                m_UsedTransform.localScale = Vector3.one;
            }
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnMove -= Behave;
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= Behave;
            }
            if (TurnManager.Instance) TurnManager.Instance.OnPlayerTurn -= Fail;
            if (GameManager.Instance) GameManager.Instance.onStateChanged -= Reset;
            if (SellManager.Instance) SellManager.Instance.OnSellGambit -= ResetSave;
        }

        /// <summary>
        /// Compares against this object's own GambitBehaviour, so selling another gambit leaves the
        /// flag alone.
        /// </summary>
        private void ResetSave(GambitBehaviour gambit)
        {
            if (gambit == GetComponent<GambitBehaviour>())
            {
                ChessDataManager.Instance.Chronobreak_Used = false;
            }
        }

        private void Behave(BasePieceBehaviour piece, TileBehaviour a)
        {
            if (m_Used) return;

            m_Piece = piece;
            StartCoroutine(CO_Trigger(0.1f));

            m_UsedTransform.DOKill();
            m_UsedTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            // Set right away rather than in Trigger, so a second move during the delay does not
            // start another trigger.
            m_Used = true;
        }

        private void Fail()
        {
            m_Used = true;
            m_UsedTransform.DOKill();
            m_UsedTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }

        private void Reset(State state)
        {
            // Returning from the pause or run-info screen also raises a state change; skipping
            // those keeps them from rearming the charge.
            if (GameManager.Instance.PreviousState == State.PAUSE) return;
            if (GameManager.Instance.PreviousState == State.RUN_INFO) return;

            if (state == State.SHOP || state == State.BOARD_PLACEMENT)
            {
                m_Used = false;
                ChessDataManager.Instance.Chronobreak_Used = false;

                m_UsedTransform.DOKill();
                m_UsedTransform.DOScale(Vector3.zero, 0.30f);
            }
        }

        public override void Trigger()
        {
            ChessDataManager.Instance.Chronobreak_Used = true;
            VisualEffect();
            m_Piece.Modifier.Benediction();
            m_Piece.VisualEffect.ChronobreakEffect();
        }
    }
}
