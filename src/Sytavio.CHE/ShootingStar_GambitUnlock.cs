/*
 * Increments the DataManager ShootingStar_Unlock counter on every in-game piece placement that
 * SelectionManager raises, whatever the piece or tile. With the default m_PiecesToLand of 30, each
 * placement from the 30th on calls Unlock while the handler is attached.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ShootingStar_GambitUnlock : BaseGambitUnlocker
	{
        [SerializeField]
        private int m_PiecesToLand = 30;

        protected override void SubscribeToEvent()
        {
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SelectionManager.Instance)
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour piece, TileBehaviour __)
        {
            DataManager.Instance.Data.ShootingStar_Unlock++;
            if (DataManager.Instance.Data.ShootingStar_Unlock >= m_PiecesToLand)
            {
                Unlock();
            }
        }
    }
}
