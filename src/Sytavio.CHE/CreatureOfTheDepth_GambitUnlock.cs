/*
 * Counts white pieces that go down with a falling tile, through CrumbleManager's fall event, and
 * calls the base Unlock once the counter on DataManager's data reaches the serialized threshold.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class CreatureOfTheDepth_GambitUnlock : BaseGambitUnlocker
    {
        [UnityEngine.SerializeField] private int m_FallingPieceCountToUnlock = 20;
        protected override void SubscribeToEvent()
        {
            Sytavio.Core.SingletonMonoBehaviour<CrumbleManager>.Instance.OnFall += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (Sytavio.Core.SingletonMonoBehaviour<CrumbleManager>.Instance)
            {
                Sytavio.Core.SingletonMonoBehaviour<CrumbleManager>.Instance.OnFall -= CheckIfUnlock;
            }
        }

        private void CheckIfUnlock(TileBehaviour tileBehaviour)
        {
            // A tile that falls empty, or that carries a non-white piece, is ignored and leaves
            // the counter unchanged.
            if(tileBehaviour.Piece == null || tileBehaviour.Piece.PieceColor != PieceColor.WHITE)
                return;
                
            DataManager.Instance.Data.CreatureOfTheDepth_Unlock++;
            // With the default of 20, counts 1 to 19 return here and the twentieth falling white
            // piece unlocks.
            if(DataManager.Instance.Data.CreatureOfTheDepth_Unlock < m_FallingPieceCountToUnlock)
                return;
                
            this.Unlock();
        }
    }
}
