/*
 * When a promoted piece captures, the gambit remembers it and starts CO_Trigger with a 0.3 s
 * delay; Trigger removes that piece's promotion and plays the medal effects. Captures by
 * unpromoted pieces are ignored.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE{
    public class Medal_Gambit : BaseGambit
    {
        private BasePieceBehaviour m_Piece;
        void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Capture;
        }

        void OnDestroy()
        {
            if(SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= Capture;
            }
        }

        void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            if (!capturingPiece.Modifier.IsPromoted)
            {
                return;
            }
            // Overwritten on each qualifying capture, so Trigger acts on the latest promoted
            // capturer.
            m_Piece = capturingPiece;

            StartCoroutine(CO_Trigger(0.3f));
        }

        public override void Trigger()
        {
            m_Piece.Modifier.RemovePromotion();
            m_Piece.VisualEffect.MedalEffect();
            VisualEffect();
        }
    }
}
