/*
 * When the game enters INGAME straight from BOARD_PLACEMENT, waits 0.8 s and then checks whether
 * any white king has the serialized number of occupied neighbouring tiles. If one does, it unlocks
 * the gambit. With GambitManager's Anarchist flag set, every white piece is checked instead of
 * only kings.
 */
using System.Collections;
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class FleurDeLys_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField] private int m_PieceToBeAroundTheKing = 4;

        protected override void SubscribeToEvent()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(SingletonMonoBehaviour<GameManager>.Instance)
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= CheckIfUnlock;
        }

        private void CheckIfUnlock(State state)
        {
            if(!state.Equals(State.INGAME)) return;
            if(!SingletonMonoBehaviour<GameManager>.Instance.PreviousState.Equals(State.BOARD_PLACEMENT)) return;

            // WaitForSeconds uses scaled time, so the delay stretches or stalls with
            // Time.timeScale.
            StartCoroutine(CO_UnlockDelayed(0.8f));
        }

        IEnumerator CO_UnlockDelayed(float delay)
        {
            yield return new WaitForSeconds(delay);

            int counter = 0;
            foreach (var piece in SingletonMonoBehaviour<PieceManager>.Instance.GetWhitePieces())
            {
                // The counter restarts for each piece, so neighbours of different kings are never
                // added together: two kings with 2 and 3 neighbours do not meet a threshold of 4.
                counter = 0;
                if(piece.GetPieceType().Equals(PieceType.KING) || SingletonMonoBehaviour<GambitManager>.Instance.AnarchistEnable)
                {
                    foreach (var tile in piece.GetNeighbourTiles())
                    {
                        // A neighbouring piece of any color counts.
                        if (tile.Piece != null)
                        {
                            counter++;
                            if (counter == m_PieceToBeAroundTheKing)
                            {
                                SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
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
