/*
 * Counts chance triggers raised by ChanceManager and unlocks the gambit once the DataManager
 * counter reaches the serialized threshold (default 30), then destroys this GameObject.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class GoldenClover_GambitUnlock : BaseGambitUnlocker
    {
        [UnityEngine.SerializeField] private int m_TileToTriggerChanceBeforeUnlock = 30;

        protected override void SubscribeToEvent()
        {
            Sytavio.Core.SingletonMonoBehaviour<ChanceManager>.Instance.OnChance += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(Sytavio.Core.SingletonMonoBehaviour<ChanceManager>.Instance)
                Sytavio.Core.SingletonMonoBehaviour<ChanceManager>.Instance.OnChance -= CheckIfUnlock;
        }

        /// <summary>
        /// The event carries no data, so each raised chance counts; the thirtieth call passes the
        /// check below.
        /// </summary>
        private void CheckIfUnlock()
        {
            DataManager.Instance.Data.GoldenClover_Unlock++;
            
            if (!(DataManager.Instance.Data.GoldenClover_Unlock >= m_TileToTriggerChanceBeforeUnlock)) return;

            SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
            Destroy(this.gameObject);
        }
    }
}
