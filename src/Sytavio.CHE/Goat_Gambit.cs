using Sytavio.Core;
using Sytavio.Module;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Goat_Gambit : BaseGambit
    {
        [SerializeField] private int m_CoinEarned = 1;
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 4;
        
        private BasePieceBehaviour m_Piece;
        
        private void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnMove += Behave;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnMove -= Behave;
            }
        }
        
        private void Behave(BasePieceBehaviour piece, TileBehaviour a)
        {
            if (piece.GetPieceType() == PieceType.KNIGHT || (SingletonMonoBehaviour<GambitManager>.Instance.PegasusActivated && piece.Modifier.IsPromoted))
            {
                m_Piece = piece;
            
                if (SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(m_Numerator, m_Denumerator, "GOAT_CHANCE"))
                {
                    Trigger();
                }
                else
                {
                    m_Gambit.Nope();
                }
            }
        }
        
        public override void Trigger()
        {
            m_Piece.VisualEffect.GoatEffect();
            VisualEffect();
            SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(m_Piece.transform, m_CoinEarned);
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(m_CoinEarned);
        }
    }
}
