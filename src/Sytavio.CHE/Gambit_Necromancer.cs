/*
 * When a piece carrying the phantom modifier captures through SelectionManager, remembers that
 * piece and starts the base class's CO_Trigger with a 0.3 second delay. Trigger plays the gambit's
 * effect, clears the phantom modifier on the remembered piece and plays that piece's necromancer
 * effect.
 */
using UnityEngine;
using DG.Tweening;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_Necromancer : BaseGambit
    {
        private BasePieceBehaviour m_Piece = null;

        #region INITIALIZE
        private void Start()
        {
            SelectionManager.Instance.OnCapture += Capture;
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnCapture -= Capture;
            }
        }

        private void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour __, TileBehaviour ___)
        {
            if (!capturingPiece.Modifier.IsPhantom) return;
            m_Piece = capturingPiece;
            Behave();
        }

        private void Behave()
        {
            StartCoroutine(CO_Trigger(0.3f));
        }
        #endregion


        #region BEHAVIOUR

        public override void Trigger()
        {
            VisualEffect();
            // This is Unity's object truth test, so a piece destroyed during the delay is skipped
            // after the gambit's own effect has already played.
            if (!m_Piece)
            {
                return;
            }
            m_Piece.Modifier.ResetPhantom();
            m_Piece.VisualEffect.NecromancerEffect();
        }
        #endregion
    }
}
