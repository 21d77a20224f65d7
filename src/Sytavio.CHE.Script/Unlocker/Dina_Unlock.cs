using Sytavio.Core;
using blu = Sytavio.Core;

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

        private void CheckIfUnlock()
        {
            blu.DataManager.Instance.Data.Dina_Unlock++;

            if (!(blu.DataManager.Instance.Data.Dina_Unlock >= m_TurnToSkipThanksToTrap)) return;

            blu.SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
            Destroy(gameObject);
        }
    }
}
