/*
 * Sets the piece manager's KeepPhantomPiece flag while this gambit exists, and plays the gambit's
 * visual effect whenever the manager raises OnKeepPhantomPiece. The flag and the subscription are
 * both undone on destroy, but only if the manager still exists.
 */
using UnityEngine;
using DG.Tweening;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_Lavander : BaseGambit
    {
        #region INITIALIZE
        private void Start()
        {
            PieceManager.Instance.KeepPhantomPiece = true;
            PieceManager.Instance.OnKeepPhantomPiece += Trigger;
        }

        private void OnDestroy()
        {
            if (PieceManager.Instance)
            {
                PieceManager.Instance.OnKeepPhantomPiece -= Trigger;
                PieceManager.Instance.KeepPhantomPiece = false;
            }
        }
        #endregion

        #region BEHAVIOUR

        public override void Trigger()
        {
            VisualEffect();
        }
        #endregion
    }
}
