using UnityEngine;
using Sytavio.Core;
using System.Collections;
using DG.Tweening;
using Sytavio.Audio;
using Sytavio.Module.Audio;

namespace Sytavio.CHE
{
    public class GambitBugCatcher : BaseGambit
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
            if (huntingPiece.GetPieceType() == PieceType.PAWN)
            {

                m_CurrentHuntingPiece = huntingPiece;
                StartCoroutine(CO_Effect(0.2f));
            }
            else if (huntingPiece.GetPieceType(true) == PieceType.PAWN
            && SingletonMonoBehaviour<GambitManager>.Instance.MinirookActivated)
            {
                SingletonMonoBehaviour<GambitManager>.Instance.OnMiniRookDeny?.Invoke();
            }
        }

        private IEnumerator CO_Effect(float delay)
        {
            yield return new WaitForSeconds(delay);
            VisualEffect();

            StartCoroutine(CO_Trigger(0.1f));
        }

        public override void Trigger()
        {
            SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(m_CurrentHuntingPiece.transform, m_CoinEarned);
            AudioManager.Play(AudioEvents.Sell, false, Random.Range(0.8f, 1.1f));
            m_CurrentHuntingPiece.GetComponent<PieceVisualEffect>().BugCatcherEffect(m_CoinEarned);


            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(m_CoinEarned);
        }
    }
}
