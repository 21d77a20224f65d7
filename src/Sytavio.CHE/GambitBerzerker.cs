using UnityEngine;
using Sytavio.Core;
using System.Collections;
using DG.Tweening;
using Sytavio.Audio;
using Sytavio.Module.Audio;

namespace Sytavio.CHE
{
    public class GambitBerzerker : BaseGambit
    {
        [SerializeField] private bool m_Used = false;
        [SerializeField] private BasePieceBehaviour m_Piece;
        [SerializeField] private Transform m_UsedTransform;
        [SerializeField] private int m_CoinEarned = 4;

        private void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Behave;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnMove += Fail;
            SingletonMonoBehaviour<WaitManager>.Instance.OnWait += Fail;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Reset;
            SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit += ResetSave;
            m_Used = SingletonMonoBehaviour<ChessDataManager>.Instance.Berzerker_Used;
            if (SingletonMonoBehaviour<ChessDataManager>.Instance.Berzerker_Used || SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.INGAME)
            {
                SingletonMonoBehaviour<ChessDataManager>.Instance.Berzerker_Used = true;
                m_Used = true;
                m_UsedTransform.localScale = Vector3.one;
            }

        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnMove -= Fail;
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
            if (SingletonMonoBehaviour<WaitManager>.Instance)
            {
                SingletonMonoBehaviour<WaitManager>.Instance.OnWait -= Fail;
            }
        }

        private void Fail()
        {
            Used();
        }

        private void ResetSave(GambitBehaviour gambit)
        {
            if (gambit == GetComponent<GambitBehaviour>())
            {
                SingletonMonoBehaviour<ChessDataManager>.Instance.Berzerker_Used = false;

            }
        }
        private void Fail(BasePieceBehaviour _, TileBehaviour __)
        {
            Used();
        }

        private void Reset(State state)
        {
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.PAUSE)
            {
                // eviter fausse activation
                return;
            }
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.RUN_INFO)
            {
                // eviter fausse activation
                return;
            }
            if (state == State.SHOP || state == State.BOARD_PLACEMENT)
            {
                SingletonMonoBehaviour<ChessDataManager>.Instance.Berzerker_Used = false;
                m_Used = false;

                m_UsedTransform.DOKill();
                m_UsedTransform.DOScale(Vector3.zero, 0.3f);
            }
        }
        private void Behave(BasePieceBehaviour huntingPiece, BasePieceBehaviour capturedPiece, TileBehaviour _)
        {
            if (m_Used)
            {
                return;
            }
            Used();
            m_Piece = huntingPiece;
            StartCoroutine(CO_Effect(0.2f));
        }

        private void Used()
        {
            SingletonMonoBehaviour<ChessDataManager>.Instance.Berzerker_Used = true;
            m_UsedTransform.DOKill();
            m_UsedTransform.DOScale(Vector3.one, 0.3f);
            m_Used = true;
        }

        private IEnumerator CO_Effect(float delay)
        {
            yield return new WaitForSeconds(delay);
            VisualEffect();

            StartCoroutine(CO_Trigger(0.1f));
        }

        public override void Trigger()
        {
            m_Piece.GetComponent<PieceVisualEffect>().BerzerkerEffect();
            SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(m_Piece.transform, m_CoinEarned);
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(m_CoinEarned);
        }
    }
}
