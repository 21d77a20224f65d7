/*
 * After each player promotion and a 0.2 second delay, pays m_AmountToEarn coins for each white
 * knight, and also for each promoted white piece while Pegasus is active. For each such piece it
 * plays an effect, spawns a money animation and raises the coin count. RearActivated is set on the
 * promotion manager while this gambit exists. Trigger only plays the visual effect and is not
 * called from this class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sytavio.Core;
using DG.Tweening;

namespace Sytavio.CHE
{
    public class Gambit_Rear : BaseGambit
    {
        [SerializeField] private int m_AmountToEarn = 2;


        #region INITIALIZE
        private void Start()
        {
            PromotionManager.Instance.OnPromotePlayer += Behave;
            PromotionManager.Instance.RearActivated = true;

        }

        private void Behave(PieceType pieceType)
        {
            StartCoroutine(CO_Effect());
        }

        IEnumerator CO_Effect()
        {
            yield return new WaitForSeconds(0.2f);
            foreach(BasePieceBehaviour piece in PieceManager.Instance.GetWhitePieces())
            {
                // Example: with m_AmountToEarn 2, two knights and one promoted bishop under
                // Pegasus make three payers and 6 coins; a promoted knight still pays only once.
                bool pegasus = piece.Modifier.IsPromoted && GambitManager.Instance.PegasusActivated;
                if(piece.GetPieceType() == PieceType.KNIGHT || pegasus)
                {
                    piece.VisualEffect.RearEffect();
                    MoneyAnimationManager.Instance.SpawnMoney(piece.transform, m_AmountToEarn);
                    ChessDataManager.Instance.IncreaseCoin(m_AmountToEarn);
                }
            }
        }

        private void OnDestroy()
        {
            if (PromotionManager.Instance)
            {
                PromotionManager.Instance.OnPromotePlayer -= Behave;
                PromotionManager.Instance.RearActivated = false;
            }
        }
        #endregion

        #region BEHAVIOUR
        public override void Trigger()
        {
            VisualEffect();
        }
        #endregion
    }
}
