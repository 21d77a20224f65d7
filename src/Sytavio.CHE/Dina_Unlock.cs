/*
 * Counts enemy moves blocked by a trap, through EnemyManager's event. Once the DataManager counter
 * reaches the serialized threshold, it unlocks the gambit and destroys this GameObject.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Dina_Unlock : BaseGambitUnlocker
    {
        [UnityEngine.SerializeField] private int m_TurnToSkipThanksToTrap = 10;

        protected override void SubscribeToEvent()
        {
            Sytavio.Core.SingletonMonoBehaviour<EnemyManager>.Instance.OnCantMoveBecauseOfTrap += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(Sytavio.Core.SingletonMonoBehaviour<EnemyManager>.Instance)
                Sytavio.Core.SingletonMonoBehaviour<EnemyManager>.Instance.OnCantMoveBecauseOfTrap -= CheckIfUnlock;
        }

        /// <summary>
        /// The event carries no arguments, so each time it is raised adds one; with the default of
        /// 10, the tenth unlocks.
        /// </summary>
        private void CheckIfUnlock()
        {
            DataManager.Instance.Data.Dina_Unlock++;

            if (!(DataManager.Instance.Data.Dina_Unlock >= m_TurnToSkipThanksToTrap)) return;

            SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
            Destroy(gameObject);
        }
    }
}
