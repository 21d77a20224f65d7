/*
 * Turns the first piece placed on the board during play into gold, once per round. The used state
 * is held in m_Triggered and in the saved DataManager.Data.ShootingStar_Used. Start reads it back,
 * so after a reload the effect stays spent and the marker stays visible. Entering BOARD_PLACEMENT
 * or SHOP clears both and shrinks the marker, except when the change returns from PAUSE or
 * RUN_INFO.
 */
using Sytavio.Core;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// The first piece placed in game is turned to gold. (Only one time/round) (SAVE)
    /// </summary>
    public class GambitShootingStar : BaseGambit
    {
        /// <summary>
        /// Runtime copy of the saved flag; Effect checks only this field.
        /// </summary>
        bool m_Triggered;

        [SerializeField] Transform m_UsedTransform;

        private void Start()
        {
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += Effect;

            GameManager.Instance.onStateChanged += Reset;

            m_Triggered = DataManager.Instance.Data.ShootingStar_Used;

            if (m_Triggered)
            {
                m_UsedTransform.localScale = Vector3.one;
            }
        }

        private void Reset(State state)
        {
            // A state change that comes back from PAUSE or RUN_INFO leaves the round's state
            // alone, so opening and closing those screens does not reset it.
            if (GameManager.Instance.PreviousState == State.PAUSE)
            {
                return;
            }

            if (GameManager.Instance.PreviousState == State.RUN_INFO)
            {
                return;
            }

            if (state == State.BOARD_PLACEMENT || state == State.SHOP)
            {
                DataManager.Instance.Data.ShootingStar_Used = false;
                m_Triggered = false;
                m_UsedTransform.DOKill();
                m_UsedTransform.DOScale(Vector3.zero, 0.3f);
            }
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= Effect;
            }

            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Reset;
            }
        }

        private void Effect(BasePieceBehaviour piece, TileBehaviour a)
        {
            if (m_Triggered)
            {
                return;
            }
            // Both flags are set before any effect runs, so every later placement this round
            // returns at the check above.
            m_Triggered = true;
            DataManager.Instance.Data.ShootingStar_Used = true;

            // Modifier and VisualEffect are both told to turn gold; the first changes the piece's
            // state and the second only its look.
            piece.Modifier.TurnToGold();
            piece.VisualEffect.TurnToGold();
            piece.VisualEffect.ShootingStarEffect();
            m_UsedTransform.DOKill();
            m_UsedTransform.DOScale(Vector3.one, 0.3f);
        }

        /// <summary>
        /// Plays only the gambit's visual effect; Effect does not call it.
        /// </summary>
        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
