/*
 * Pays out coins every time a piece falls. Start subscribes Behave to the PieceManager's fall
 * event, and Behave calls Trigger, which plays the effect, animates m_MoneyToEarn coins from this
 * object and adds the same amount to the coin total.
 */
using UnityEngine;
using Sytavio.Core;
using Sytavio.Audio;

namespace Sytavio.CHE
{
    public class DepthCreatureGambit : BaseGambit
    {
        [SerializeField] private int m_MoneyToEarn = 2;

        private void Start()
        {
            SingletonMonoBehaviour<PieceManager>.Instance.OnFall += Behave;
        }

        private void OnDestroy()
        {
            // Unity's object check skips unsubscribing when the manager has already been
            // destroyed, as can happen during scene teardown.
            if (SingletonMonoBehaviour<PieceManager>.Instance)
            {
                SingletonMonoBehaviour<PieceManager>.Instance.OnFall -= Behave;
            }
        }

        private void Behave(BasePieceBehaviour fallenPiece)
        {
            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
            SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(transform, m_MoneyToEarn);
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(m_MoneyToEarn);
        }
    }
}
