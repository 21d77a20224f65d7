/*
 * Rewards every in-game placement of a piece on the board. It adds m_ValueToEarn coins and
 * animates them from the placed piece. It plays the sell sound with a random value between 0.8 and
 * 1.1 passed to AudioManager.Play. Trigger then shows the gambit's visual effect.
 */
using Sytavio.Audio;
using Sytavio.Module.Audio;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitToySoldier : BaseGambit
    {
        /// <summary>
        /// Coins per placement. The same value drives both the animation and the actual coin
        /// increase.
        /// </summary>
        [SerializeField] private int m_ValueToEarn = 2;
		
        #region UNITY API
        
        private void Start()
        {
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += Effect;
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= Effect;
        }
        #endregion

        private void Effect(BasePieceBehaviour piece, TileBehaviour __)
        {
            MoneyAnimationManager.Instance.SpawnMoney(piece.transform, m_ValueToEarn);
            ChessDataManager.Instance.IncreaseCoin(m_ValueToEarn);
            AudioManager.Play(AudioEvents.Sell, false, Random.Range(0.8f, 1.1f));
            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
