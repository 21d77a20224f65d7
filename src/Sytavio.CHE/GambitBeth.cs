/*
 * Rewards clearing the board with a queen, or with a bishop when GambitManager.PopeEnable is set.
 * Behave records the capturing piece, and 0.2 seconds later CO_Effect checks whether any black
 * pieces remain. If none do, it plays the effect and starts CO_Trigger with 0.1; Trigger then
 * spawns money at the hunter, plays the sell sound, runs the piece's Beth effect and adds
 * m_CoinEarned coins.
 */
using UnityEngine;
using Sytavio.Core;
using System.Collections;
using Sytavio.CHE;
using DG.Tweening;
using Sytavio.Module.Audio;
using Sytavio.Audio;

namespace Sytavio.CHE
{
    public class GambitBeth : BaseGambit
    {
        [SerializeField] private int m_CoinEarned = 2;
        private BasePieceBehaviour m_CurrentHuntingPiece;

        private void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Behave;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= Behave;
            }
        }

        private void Behave(BasePieceBehaviour huntingPiece, BasePieceBehaviour capturedPiece, TileBehaviour _)
        {
            if (huntingPiece.GetPieceType() == PieceType.QUEEN ||
                (huntingPiece.GetPieceType() == PieceType.BISHOP && SingletonMonoBehaviour<GambitManager>.Instance.PopeEnable))
            {

                // The piece is kept in a field because Trigger takes no arguments and runs later,
                // so another qualifying capture before then replaces the piece that gets paid
                // from.
                m_CurrentHuntingPiece = huntingPiece;
                StartCoroutine(CO_Effect(0.2f));
            }
        }

        private IEnumerator CO_Effect(float delay)
        {
            // The count is read only after the delay, so it reflects the board 0.2 seconds after
            // the capture rather than at the moment of it.
            yield return new WaitForSeconds(delay);
            if(SingletonMonoBehaviour<PieceManager>.Instance.GetBlackPieces().Count == 0)
            {
                VisualEffect();
                StartCoroutine(CO_Trigger(0.1f));
            }
        }

        public override void Trigger()
        {
            if (m_CurrentHuntingPiece != null)
            {
                SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(m_CurrentHuntingPiece.transform, m_CoinEarned);
            }
            AudioManager.Play(AudioEvents.Sell, false, Random.Range(0.8f, 1.1f));
            m_CurrentHuntingPiece.VisualEffect.BethEffect(m_CoinEarned);

            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(m_CoinEarned);
        }
    }
}
