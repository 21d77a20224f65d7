/*
 * Whenever PieceManager reports a piece falling, waits one second and adds a piece of the same
 * type to stock. It uses its own CO_Trigger overload that carries the piece type, so the Trigger
 * override is left empty.
 */
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitValhalla : BaseGambit
    {
        #region UNITY API
        
        private void Start()
        {
            PieceManager.Instance.OnFall += Behave;
        }

        private void OnDestroy()
        {
            if (PieceManager.Instance)
                PieceManager.Instance.OnFall -= Behave;
        }

        private void Behave(BasePieceBehaviour piece)
        {
            // Room is checked only when the fall happens, not again before AddPiece after the
            // one-second wait.
            if (!StockManager.Instance.RoomAvailable())
                return;

            // The type is read at fall time and handed to the coroutine.
            StartCoroutine(CO_Trigger(1f, piece.GetPieceType()));
        }

        private IEnumerator CO_Trigger(float delay, PieceType getPieceType)
        {
            yield return new WaitForSeconds(delay);
            VisualEffect();
            StockManager.Instance.AddPiece(getPieceType, transform.position, false, false, true);
        }

        #endregion


        public override void Trigger()
        {
        }
    }
}
