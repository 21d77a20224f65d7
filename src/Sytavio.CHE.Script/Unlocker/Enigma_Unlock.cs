using blu = Sytavio.Core;

namespace Sytavio.CHE
{
    public class Enigma_Unlock : BaseGambitUnlocker
    {
        [UnityEngine.SerializeField] private int m_BlackTileToMoveOn = 100;

        protected override void SubscribeToEvent()
        {
            Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnMove += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance)
                Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnMove -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour __, TileBehaviour tile)
        {
            if(blu.SingletonMonoBehaviour<TileManager>.Instance.GetTileColor(tile.TileColor) != TileColor.BLACK)
                return;

            blu.DataManager.Instance.Data.Enigma_Unlock++;
            
            if(!(blu.DataManager.Instance.Data.Enigma_Unlock >= m_BlackTileToMoveOn)) return;
            
            blu.SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
            Destroy(gameObject);
        }
    }
}
