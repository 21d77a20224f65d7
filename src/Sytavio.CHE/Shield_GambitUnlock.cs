/*
 * Adds each protected piece to the DataManager Shield_Unlock counter and calls Unlock once it
 * reaches m_PiecesToProtect, 20 by default.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Shield_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_PiecesToProtect = 20;
        /// <summary>
        /// Set just before Unlock, so later protect events neither raise the counter nor unlock
        /// again while this handler stays attached.
        /// </summary>
        private bool m_Used = false;

        protected override void SubscribeToEvent()
        {
            PieceManager.Instance.OnProtectPiece += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (PieceManager.Instance)
                PieceManager.Instance.OnProtectPiece -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour piece)
        {
            if (m_Used) return;
            DataManager.Instance.Data.Shield_Unlock++;
            if(DataManager.Instance.Data.Shield_Unlock >= m_PiecesToProtect)
            {
                m_Used = true;
                Unlock();
            }
        }
    }
}
