using Sytavio.Core;
using Sytavio.Module;
using UnityEngine;

namespace Sytavio.CHE
{
    public class KingOfWinterGambit : BaseGambit
    {
        private PieceType m_PieceType = PieceType.NONE;

        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 2;
        private void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Capture;
        }
        
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= Capture;
            }
        }
        
        private void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            if (!capturingPiece.Modifier.IsPhantom) return;
            
            if (!SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(m_Numerator, m_Denumerator, "KING_OF_WINTER_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }
            
            m_PieceType = capturedPiece.GetPieceType();
            StartCoroutine(CO_Trigger(0.3f));
        }

        public override void Trigger()
        {
            if (!SingletonMonoBehaviour<StockManager>.Instance.RoomAvailable()) return;
            VisualEffect();
            SingletonMonoBehaviour<StockManager>.Instance.AddPiece(m_PieceType, transform.position, false, false, true);
        }
    }
}
