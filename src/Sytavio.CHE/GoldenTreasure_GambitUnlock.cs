/*
 * Unlocks a gambit after enough golden pieces are captured, as reported by EnemyManager's capture
 * event. Only captures whose second piece carries the golden modifier add to a counter held in
 * DataManager's data. Reaching m_GoldenPieceToLose unlocks m_GambitId and destroys this object.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GoldenTreasure_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_GoldenPieceToLose = 10;

        protected override void SubscribeToEvent()
        {
            EnemyManager.Instance.OnCapture += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(EnemyManager.Instance)
                EnemyManager.Instance.OnCapture -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour arg1, BasePieceBehaviour pieceBehaviour, TileBehaviour arg3)
        {
            // Only the second argument's golden modifier is checked; the first piece and the tile
            // are ignored.
            if(pieceBehaviour.Modifier.IsGolden)
            {
                DataManager.Instance.Data.GoldenTreasure_Unlock++;
                // With the default 10, the tenth golden loss unlocks.
                if (DataManager.Instance.Data.GoldenTreasure_Unlock >= m_GoldenPieceToLose)
                {
                    GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                    Destroy(gameObject);
                }
            }
        }
    }
}
