using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class ZocmanTax_Gambit : BaseGambit
    {
        
        #region PRIVATE_FIELDS
        
        [SerializeField]
        private int m_CoinPerKing = 1;

        #endregion

        #region INTERFACE_METHODS

        private void Start()
        {
            SingletonMonoBehaviour<WaitManager>.Instance.OnWait += Behave;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<WaitManager>.Instance)
            {
                SingletonMonoBehaviour<WaitManager>.Instance.OnWait -= Behave;
            }
        }
        
        /// <summary>
        /// Pays m_CoinPerKing per king. With AnarchistEnable, every white piece pays, e.g. 5 white
        /// pieces at 1 coin each gives 5 coins.
        /// </summary>
        private void Behave()
        {
            bool hasGivenCoins = false;
            foreach (BasePieceBehaviour piece in SingletonMonoBehaviour<PieceManager>.Instance.GetWhitePieces())
            {
                if (piece.GetPieceType() == PieceType.KING || SingletonMonoBehaviour<GambitManager>.Instance.AnarchistEnable)
                {
                    SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(m_CoinPerKing);
                    SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(piece.transform, m_CoinPerKing);
                    hasGivenCoins = true;
                }
            }

            // Plays the sound and effect once per wait, however many pieces paid, and not at all
            // if none did.
            if (hasGivenCoins) Trigger();

        }

        public override void Trigger()
        {
            AudioManager.Play(AudioEvents.Sell);
            VisualEffect();
        }
        #endregion
    }
}
