using Sytavio.Core;
using Sytavio.Module;
using UnityEngine;
using GameManager = Sytavio.Core.GameManager;

namespace Sytavio.CHE
{
    public class Gluttony_Gambit : BaseGambit
    {

        [SerializeField] private int m_MoneyToLose = 3;
        
        private BasePieceBehaviour m_Piece;
        private void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Capture;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Reset;
        }
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= Capture;
            }

            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Reset;
            }
        }
        
        private void Reset(Core.State state)
        {
            if (state == Core.State.INGAME && GameManager.Instance.PreviousState == Core.State.BOARD_PLACEMENT)
            {
                DataManager.Instance.Data.GluttonyValue = 0;
                VisualEffect();
            }
        }
        
        private void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            if (capturingPiece.GetPieceType() == PieceType.BISHOP)
            {
                m_Piece = capturingPiece;
                StartCoroutine(CO_Trigger(0.3f));
            }
        }

        public override void Trigger()
        {
            if (m_Piece == null) return;
            VisualEffect();
            m_Piece.VisualEffect.GluttonyEffect();
            SingletonMonoBehaviour<ChessDataManager>.Instance.DecreaseCoin(m_MoneyToLose);
            DataManager.Instance.Data.GluttonyValue++; 
        }
    }
}
