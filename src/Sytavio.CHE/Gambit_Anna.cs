/*
 * When the player promotes a piece, rolls a chance to add a second piece of the promoted type to
 * the stock. The chance is m_Numerator in m_Denumerator, 1 in 3 by default. PromotionManager's
 * AnnaActivated flag is set while the gambit exists.
 */
using System.Collections;
using System.Collections.Generic;
using Sytavio.Core;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    public class Gambit_Anna : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 3;
        private void Start()
        {
            PromotionManager.Instance.OnPromotePlayer += Behave;
            PromotionManager.Instance.AnnaActivated = true;
        }

        private void OnDestroy()
        {
            if (PromotionManager.Instance)
            {
                PromotionManager.Instance.AnnaActivated = false;
                PromotionManager.Instance.OnPromotePlayer -= Behave;
            }
        }

        private void Behave(PieceType pieceType)
        {
            StartCoroutine(CO_Effect(pieceType));
        }

        private IEnumerator CO_Effect(PieceType pieceType)
        {
            // Stock room is checked before the 0.2s wait, and it is not checked again before
            // AddPiece.
            if (StockManager.Instance.GetPieceInStockCount() >= StockManager.Instance.GetMaxCount())
                yield break;
            
            yield return new WaitForSeconds(0.2f);
            // Uses the Anna_Chance key. On a failed roll, the gambit shows Nope instead of adding
            // a piece.
            if(!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "Anna_Chance"))
            {
                m_Gambit.Nope();
                yield break;
            }
            
            StockManager.Instance.AddPiece(pieceType, transform.position);
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
