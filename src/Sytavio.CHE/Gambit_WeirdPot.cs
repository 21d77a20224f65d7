using Sytavio.Core;
using Sytavio.Module;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_WeirdPot : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 4;

        
        private BasePieceBehaviour m_Piece;
        private bool m_Used;
        
        
        private void Start()
        {
            SingletonMonoBehaviour<PieceManager>.Instance.OnBlessPiece += Behave;
            SingletonMonoBehaviour<TurnManager>.Instance.OnPlayerTurn += Reset;
        }

        private void Reset()
        {
            m_Used = false;
        }
        
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<PieceManager>.Instance)
            {
                SingletonMonoBehaviour<PieceManager>.Instance.OnBlessPiece -= Behave;
            }
            if (SingletonMonoBehaviour<TurnManager>.Instance)
            {
                SingletonMonoBehaviour<TurnManager>.Instance.OnPlayerTurn -= Reset;
            } 
        }

        private void Behave(BasePieceBehaviour piece)
        {
            if(m_Used) return;
            if(!SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(m_Numerator, m_Denumerator, "WEIRDPOT_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }
            m_Used = true;
            m_Piece = piece;
            Trigger();
        }
        
        public override void Trigger()
        {
            VisualEffect();
            int valueToEarn = SingletonMonoBehaviour<SellManager>.Instance.GetSellPrice(m_Piece.GetPieceType());
            m_Piece.VisualEffect.WeirdPotEffect();
            SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(m_Piece.transform, valueToEarn);
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(valueToEarn);
        }
    }
}
