/*
 * Counts traps reported by PieceManager and hunter-tile uses reported by TileManager into one
 * total on DataManager's data, and unlocks a gambit once it reaches m_ArtemisUnlockCount. The two
 * ArtemisUnlock overloads match the two events' parameter lists, and both call _ArtemisUnlock.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Artemis_GambitUnlocker : BaseGambitUnlocker
    {
        /// <summary>
        /// Any mix of the two events counts; with the default 20, 12 traps plus 8 hunter-tile uses
        /// reach it.
        /// </summary>
        [SerializeField] private int m_ArtemisUnlockCount = 20;

        protected override void SubscribeToEvent()
        {
            SingletonMonoBehaviour<PieceManager>.Instance.OnTrap += ArtemisUnlock;
            SingletonMonoBehaviour<TileManager>.Instance.OnHunterTileUsed += ArtemisUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SingletonMonoBehaviour<PieceManager>.Instance)
            {
                SingletonMonoBehaviour<PieceManager>.Instance.OnTrap -= ArtemisUnlock;
            }

            if (SingletonMonoBehaviour<TileManager>.Instance)
            {
                SingletonMonoBehaviour<TileManager>.Instance.OnHunterTileUsed -= ArtemisUnlock;
            }
        }

        private void ArtemisUnlock(BasePieceBehaviour a)
        {
            _ArtemisUnlock();
        }

        private void ArtemisUnlock(BasePieceBehaviour a, TileBehaviour __)
        {
            _ArtemisUnlock();
        }

        private void _ArtemisUnlock()
        {
            DataManager.Instance.Data.ArtemisUnlock += 1;
            // Checked after every increment, so the unlock happens on the event that brings the
            // total to the threshold.
            if (DataManager.Instance.Data.ArtemisUnlock >= m_ArtemisUnlockCount)
            {
                SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
                return;
            }
        }
    }
}
