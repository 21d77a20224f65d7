using Sytavio.Core;
using Sytavio.Module;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_TrojanHorse : BaseGambit
    {
        private void Start()
        {
            SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture += Behave;
        }
        
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<EnemyManager>.Instance)
            {
                SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture -= Behave;
            }
        }

        void Behave(BasePieceBehaviour pieceToMove, BasePieceBehaviour capturedPiece, TileBehaviour a)
        {
            if (capturedPiece.GetPieceType() == PieceType.KNIGHT || (capturedPiece.Modifier.IsPromoted && SingletonMonoBehaviour<GambitManager>.Instance.PegasusActivated))
            {
                if (SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(1, 3, "TROJAN_CHANCE_PAWN"))
                {
                    Trigger();
                    SingletonMonoBehaviour<StockManager>.Instance.AddPiece(PieceType.KING, transform.position, false, false);
                
                }
                else if (SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(1, 2, "TROJAN_CHANCE_KING"))
                {
                    Trigger();
                    SingletonMonoBehaviour<StockManager>.Instance.AddPiece(PieceType.PAWN, transform.position, false, false);
                } 
                else
                {
                    m_Gambit.Nope();
                }
            }
        }
        
        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
