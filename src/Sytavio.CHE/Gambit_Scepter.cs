/*
 * Reacts to each crumble event from CrumbleManager by adding a bishop to the stock at this
 * gambit's position, as long as StockManager reports free room.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_Scepter : BaseGambit
    {
        private void Start()
        {
            SingletonMonoBehaviour<CrumbleManager>.Instance.OnCrumble += Behave;
        }

        private void Behave() => Trigger();

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<CrumbleManager>.Instance)
            {
                SingletonMonoBehaviour<CrumbleManager>.Instance.OnCrumble -= Behave;
            }
        }

        public override void Trigger()
        {
            // With a full stock nothing happens, not even the visual effect.
            if (!SingletonMonoBehaviour<StockManager>.Instance.RoomAvailable()) return;
            VisualEffect();
            SingletonMonoBehaviour<StockManager>.Instance.AddPiece(PieceType.BISHOP, transform.position, false, false, false, false);
        }
    }
}
