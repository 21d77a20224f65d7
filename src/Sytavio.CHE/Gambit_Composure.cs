/*
 * On each wait action during crumble mode, adds a random piece drawn under the COMPOSURE key to
 * the stock from this gambit's position, provided the stock has room.
 */
using DG.Tweening;
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_Composure : BaseGambit
    {
        private void Start() => WaitManager.Instance.OnWait += Behave;

        private void OnDestroy() { if (WaitManager.Instance) WaitManager.Instance.OnWait -= Behave; }

        private void Behave()
        {
            if (!CrumbleManager.Instance.CrumbleMode) return;
            if (!StockManager.Instance.RoomAvailable()) return;

            StockManager.Instance.AddPiece(PieceManager.Instance.GetRandomPiece("COMPOSURE"), transform.position, false);
        }

        public override void Trigger() => VisualEffect();
    }
}
