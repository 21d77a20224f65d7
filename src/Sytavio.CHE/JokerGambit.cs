using Sytavio.Core;
using Sytavio.Module;
using UnityEngine;

namespace Sytavio.CHE
{
    public class JokerGambit : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 2;
        
        private BasePieceBehaviour m_Piece;
        private TileBehaviour m_Tile;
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
        
        private void Behave(BasePieceBehaviour piece, TileBehaviour tile)
        {
            m_Piece = piece;
            if(m_Piece.GetPieceType() == PieceType.BISHOP)
            {
                if(tile.TileVisual.IsModifying) return;
                if(tile.IsModified()) return;
                
                if (SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(m_Numerator, m_Denumerator, "INVENTOR_CHANCE"))
                {
                    m_Tile = tile;
                    StartCoroutine(CO_Trigger(0.31f));
                }
                else
                {
                    m_Gambit.Nope();
                }
            }
        }
        
        private void Effect()
        {
            VisualEffect();
            Trigger();
        }
        
        public override void Trigger()
        {
            int random = SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("JOKER", 0, 5);
            switch (random)
            {
                case 0:
                    m_Tile.TurnToGold(false, m_Piece);
                    break;
                case 1:
                    m_Tile.TurnToShield(false, m_Piece);
                    break;
                case 2:
                    m_Tile.TurnToBenediction(false, m_Piece);
                    break;
                case 3:
                    m_Tile.TurnToGold(false, m_Piece);
                    break;
                case 4:
                    m_Tile.TurnToPhantom(false, m_Piece);
                    break;
            }
        }
    }
}
