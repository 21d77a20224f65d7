using UnityEngine;
using Sytavio.Core;
using DG.Tweening;
using Sytavio.Audio;
using Sytavio.Module.Audio;
using Febucci.Attributes;

namespace Sytavio.CHE
{
    public class Chicken_Gambit : BaseGambit
    {
        [SerializeField] private Transform m_UsedTransform;

        private void Start()
        {
            SingletonMonoBehaviour<PieceManager>.Instance.OnThreaten += Effect;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Reset;
            SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit += ResetSave;
            if (SingletonMonoBehaviour<ChessDataManager>.Instance.ChickenGambit_Used)
            {
                m_UsedTransform.localScale = Vector3.one;
            }
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<PieceManager>.Instance)
            {
                SingletonMonoBehaviour<PieceManager>.Instance.OnThreaten -= Effect;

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
                SingletonMonoBehaviour<ChessDataManager>.Instance.ChickenGambit_Used = false;
                m_UsedTransform.DOKill();
                m_UsedTransform.DOScale(Vector3.zero, 0.3f);
            }
        }

        private void ResetSave(GambitBehaviour gambit)
        {
            if (gambit == GetComponent<GambitBehaviour>())
            {
                SingletonMonoBehaviour<ChessDataManager>.Instance.ChickenGambit_Used = false;

            }
        }
        private void Effect(BasePieceBehaviour piece)
        {
            if (SingletonMonoBehaviour<ChessDataManager>.Instance.ChickenGambit_Used)
            {
                return;
            }

            bool popeActivation = (piece.GetPieceType() == PieceType.BISHOP && SingletonMonoBehaviour<GambitManager>.Instance.PopeEnable);
            if (piece.GetPieceType() == PieceType.QUEEN || popeActivation)
            {
                if (SingletonMonoBehaviour<StockManager>.Instance.GetPieceInStockCount() >= SingletonMonoBehaviour<StockManager>.Instance.GetMaxCount())
                {
                    return;
                }
                Trigger();
            }
        }

        public override void Trigger()
        {
            SingletonMonoBehaviour<ChessDataManager>.Instance.ChickenGambit_Used = true;
            SingletonMonoBehaviour<StockManager>.Instance.AddPiece(PieceType.PAWN, transform.position);

            VisualEffect();
            m_UsedTransform.DOKill();
            m_UsedTransform.DOScale(Vector3.one, 0.3f);
        }
    }
}
