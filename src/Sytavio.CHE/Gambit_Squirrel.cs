/*
 * Earns 1 coin, with a money animation and a sell sound, each time StockManager reports a pawn
 * added to the stock. When the mini-rook setting is active the coin is withheld and OnMiniRookDeny
 * is raised instead.
 */
using Sytavio.Core;
using Sytavio.Module.Audio;
using Sytavio.Audio;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Squirrel : BaseGambit
    {
        private void Start()
        {
            SingletonMonoBehaviour<StockManager>.Instance.OnEarnPiece += Behave;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<StockManager>.Instance)
            {
                SingletonMonoBehaviour<StockManager>.Instance.OnEarnPiece -= Behave;
            }
        }

        private void Behave(PieceType piece)
        {
            // Other piece types are ignored.
            if (piece != PieceType.PAWN) return;

            if (SingletonMonoBehaviour<GambitManager>.Instance.MinirookActivated)
            {
                SingletonMonoBehaviour<GambitManager>.Instance.OnMiniRookDeny?.Invoke();
                return;
            }

            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(1);
            SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(transform, 1);                  
            // Pitch is randomized between 0.8 and 1.2, so repeated payouts do not sound identical.
            AudioManager.Play(AudioEvents.Sell, pitch: Random.Range(0.8f, 1.2f));


        }
    }
}
