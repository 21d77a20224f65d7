using System.Collections;
using UnityEngine;
using blu = Sytavio.Core;

namespace Sytavio.CHE
{
    public class FleurDeLys_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField] private int m_PieceToBeAroundTheKing = 4;

        protected override void SubscribeToEvent()
        {
            blu.SingletonMonoBehaviour<blu.GameManager>.Instance.onStateChanged += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(blu.SingletonMonoBehaviour<blu.GameManager>.Instance)
                blu.SingletonMonoBehaviour<blu.GameManager>.Instance.onStateChanged -= CheckIfUnlock;
        }

        private void CheckIfUnlock(blu.State state)
        {
            if(!state.Equals(blu.State.INGAME)) return;
            if(!blu.SingletonMonoBehaviour<blu.GameManager>.Instance.PreviousState.Equals(blu.State.BOARD_PLACEMENT)) return;

            StartCoroutine(CO_UnlockDelayed(0.8f));
        }

        IEnumerator CO_UnlockDelayed(float delay)
        {
            yield return new WaitForSeconds(delay);

            int counter = 0;
            foreach (var piece in blu.SingletonMonoBehaviour<PieceManager>.Instance.GetWhitePieces())
            {
                counter = 0;
                if(piece.GetPieceType().Equals(PieceType.KING) || blu.SingletonMonoBehaviour<GambitManager>.Instance.AnarchistEnable)
                {
                    foreach (var VARIABLE in piece.GetNeighbourTiles())
                    {
                        if (VARIABLE.Piece != null)
                        {
                            counter++;
                            if (counter == m_PieceToBeAroundTheKing)
                            {
                                blu.SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
                                Destroy(this.gameObject);
                                yield break;
                            }
                        }
                    }
                }
            }
        }
    }
}
