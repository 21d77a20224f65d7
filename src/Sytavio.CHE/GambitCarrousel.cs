using Sytavio.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Sytavio.CHE
{
    public class GambitCarrousel : BaseGambit
    {
        [SerializeField] int m_Numerator = 1;
        [SerializeField] int m_Denumerator = 3;
        void Start()
        {
            ChessDataManager.Instance.OnTokenBuy += Behave;
        }
        void OnDestroy()
        {
            if (ChessDataManager.Instance)
            {
                ChessDataManager.Instance.OnTokenBuy -= Behave;
            }
        }
        void Behave(TokenType tokenType)
        {
            StartCoroutine(CO_Effect(0.2f));
        }
        IEnumerator CO_Effect(float delay)
        {
            yield return new WaitForSeconds(delay);
            StartCoroutine(CO_Trigger(0.1f));
        }
        public override void Trigger()
        {
            if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "CARROUSSEL_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }
            if (!StockManager.Instance.RoomAvailable())
            {
                return;
            }
            VisualEffect();
            StockManager.Instance.AddPiece(PieceType.KNIGHT, transform.position, false, false, false, false);
        }

    }
}
