/*
 * At each switch into WIN, waits 0.2 seconds and then pays 10 coins, but only if no white piece on
 * the board stands on a tile that TileManager rates WHITE. Transitions that leave PAUSE or
 * RUN_INFO are ignored, so closing those screens is not taken as a new win.
 */
using System.Collections;
using Sytavio.Core;
using Sytavio.Module.Audio;
using Sytavio.Audio;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Shadow : BaseGambit
    {
        private void Start()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }
        }

        private void Behave(State state)
        {
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.PAUSE) return;
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.RUN_INFO) return;

            if (state == State.WIN)
            {
                StartCoroutine(CO_Trigger(0.2f));
            }
        }

        private IEnumerator CO_Trigger(float delay)
        {
            yield return new WaitForSeconds(delay);

            Trigger();
        }

        public override void Trigger()
        {
            BasePieceBehaviour[] pieces = FindObjectsOfType<BasePieceBehaviour>();

            foreach(BasePieceBehaviour p in pieces)
            {
                if (p.PieceColor != PieceColor.WHITE) continue;

                // Casts along the z axis from the piece, up to 20 units, against layer mask 64, to
                // find the tile under it.
                RaycastHit2D raycast = Physics2D.Raycast(p.transform.position, Vector3.forward, 20f, 64);
                TileBehaviour tileBehaviour = raycast.transform != null ? raycast.transform.GetComponent<TileBehaviour>() : null;
                
                // A piece with no tile hit, or one sitting on a stock tile, does not count.
                if (raycast.transform != null && !tileBehaviour.IsStock)
                {
                    if (SingletonMonoBehaviour<TileManager>.Instance.GetTileColor(tileBehaviour.TileColor) == TileColor.WHITE)
                    {
                        // A single white piece on a white tile cancels the whole payout, including
                        // the effect and the sound.
                        return;
                    }
                }
            }

            VisualEffect();
            
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(10);
            SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(transform, 10);
            AudioManager.Play(AudioEvents.Sell, pitch: Random.Range(0.8f, 1.2f));
        }
    }
}
