/*
 * Counts captures by a bishop where the event's tile maps to black and unlocks the gambit once the
 * DataManager counter reaches the serialized threshold.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Exorcist_GambitUnlock : BaseGambitUnlocker
    {
        /// <summary>
        /// There is no initializer, so the threshold is whatever the Inspector sets, otherwise 0.
        /// </summary>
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
            // Both filters must pass before counting: the piece type first, then the color that
            // TileManager returns for the event's tile.
            if(SingletonMonoBehaviour<TileManager>.Instance.GetTileColor(tile.TileColor) != TileColor.BLACK) return;
            DataManager.Instance.Data.ExorcistUnlock++;
            
            if(!(DataManager.Instance.Data.ExorcistUnlock >= m_BishopCaptureOnBlackTile)) 
                return;

            SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
            Destroy(gameObject);
        }
    }
}
