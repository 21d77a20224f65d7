using Sytavio.Core;
using blu = Sytavio.Core;

namespace Sytavio.CHE
{
    public class Exorcist_GambitUnlock : BaseGambitUnlocker
    {
        [UnityEngine.SerializeField] private int m_BishopCaptureOnBlackTile;

        protected override void SubscribeToEvent()
        {
            Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance)
                Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour piece, BasePieceBehaviour __, TileBehaviour tile)
        {
            if(!piece.GetPieceType().Equals(PieceType.BISHOP)) return;
            if(blu.SingletonMonoBehaviour<TileManager>.Instance.GetTileColor(tile.TileColor) != TileColor.BLACK) return;
            blu.DataManager.Instance.Data.ExorcistUnlock++;
            
            if(!(blu.DataManager.Instance.Data.ExorcistUnlock >= m_BishopCaptureOnBlackTile)) 
                return;

            blu.SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
            Destroy(gameObject);
        }
    }
}
