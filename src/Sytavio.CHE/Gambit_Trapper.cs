using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Trapper : BaseGambit
    {
        [SerializeField] private int m_MoneyToEarn = 2;
        
        private BasePieceBehaviour m_Piece;
        private void Start()
        {
            SingletonMonoBehaviour<TileManager>.Instance.OnHunterTileUsed += Behave;
            SingletonMonoBehaviour<PieceManager>.Instance.OnTrap += Behave;
        }
        
        private void Behave(BasePieceBehaviour piece)
        {
            m_Piece = piece;
            StartCoroutine(CO_Trigger(0.3f));
        }
        
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<TileManager>.Instance)
            {
                SingletonMonoBehaviour<TileManager>.Instance.OnHunterTileUsed -= Behave;
            }

            if (SingletonMonoBehaviour<PieceManager>.Instance)
            {
                SingletonMonoBehaviour<PieceManager>.Instance.OnTrap -= Behave;
            }
        }
        
        private void Behave(BasePieceBehaviour piece, TileBehaviour tile)
        {
            m_Piece = piece;
            StartCoroutine(CO_Trigger(0.3f));
        }
        
        public override void Trigger()
        {
            VisualEffect();
            if (m_Piece == null)
            {
                SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(transform, m_MoneyToEarn);
            }
            else
            {
                m_Piece.VisualEffect.TrapperEffect();
                SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(m_Piece.transform, m_MoneyToEarn);
            }
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(m_MoneyToEarn);
        }
    }
}
