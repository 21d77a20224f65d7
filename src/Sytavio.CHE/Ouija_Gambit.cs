/*
 * Every time a phantom piece disappears, the gambit plays an effect on that piece, spawns the coin
 * animation and adds m_MoneyToEarn coins (2 by default). m_Used limits the gambit's own
 * VisualEffect to the first disappearance after each entry into INGAME.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE{
    public class Ouija_Gambit : BaseGambit
    {
        [SerializeField] private int m_MoneyToEarn = 2;

        private bool m_Used;

        void Start()
        {
            SingletonMonoBehaviour<PieceManager>.Instance.OnPhantomPieceDisappear += EarnMoney;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Reset;
        }

        void OnDestroy()
        {
            if(SingletonMonoBehaviour<PieceManager>.Instance)
            {
            SingletonMonoBehaviour<PieceManager>.Instance.OnPhantomPieceDisappear -= EarnMoney;
            }

            if(SingletonMonoBehaviour<GameManager>.Instance)
            {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Reset;
            }
        }

        void Reset(State state)
        {
            // Cleared on each entry into INGAME, so with three disappearances in one phase the
            // gambit flashes once while paying 6 coins.
            if (state == State.INGAME)
            {
                m_Used = false;
            }
        }

        void EarnMoney(BasePieceBehaviour piece)
        {
            if (!m_Used)
            {
                Trigger();
                m_Used = true;
            }

            piece.VisualEffect.OuijaEffect();
            SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(piece.PieceVisual, m_MoneyToEarn);
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(m_MoneyToEarn);
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
