/*
 * Counts every capture event raised by SelectionManager and calls the base Unlock once the
 * DataManager counter reaches the serialized target (default 200).
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gluttony_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField] private int m_PieceToCapture = 200;

        protected override void SubscribeToEvent()
        {
            Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance)
                Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= CheckIfUnlock;
        }

        /// <summary>
        /// All three event arguments are ignored, so each raised capture event adds one, whatever
        /// pieces or tile it reports.
        /// </summary>
        private void CheckIfUnlock(BasePieceBehaviour _, BasePieceBehaviour __, TileBehaviour ___)
        {
            Sytavio.Core.DataManager.Instance.Data.Gluttony_Unlock++;
            
            if (!(Sytavio.Core.DataManager.Instance.Data.Gluttony_Unlock >= m_PieceToCapture)) return;

            this.Unlock();
        }
    }
}
