/*
 * Counts moves that end on a black tile, through SelectionManager's move event, and unlocks the
 * gambit once the DataManager counter reaches the serialized threshold (default 100).
 */
using Sytavio.Core;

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
            // The tile's own TileColor is passed through TileManager.GetTileColor before
            // comparing, so the test uses the color that manager returns rather than the raw
            // field.
            if(SingletonMonoBehaviour<TileManager>.Instance.GetTileColor(tile.TileColor) != TileColor.BLACK)
                return;

            DataManager.Instance.Data.Enigma_Unlock++;
            
            if(!(DataManager.Instance.Data.Enigma_Unlock >= m_BlackTileToMoveOn)) return;
            
            SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
            Destroy(gameObject);
        }
    }
}
