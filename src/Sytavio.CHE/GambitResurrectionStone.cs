using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// Kill a non-pawn piece will discard it and pick a random one from the bag to free stock instead.
    /// </summary>
    public class GambitResurrectionStone : BaseGambit
    {
        private void Start()
        {
            // The resurrection itself is done elsewhere off this flag. This gambit only reacts to
            // its events, so Trigger stays empty.
            GambitManager.Instance.ResurrectionStone = true;

            GambitManager.Instance.OnResurrectionStoneUsed += Trigger;
            GambitManager.Instance.OnResurrectionStoneUsedNoLuck += NopeEffect;
        }

        private void OnDestroy()
        {
            if (GambitManager.Instance)
            {
                // Clearing the flag here stops the effect once the gambit is removed.
                GambitManager.Instance.ResurrectionStone = false;

                GambitManager.Instance.OnResurrectionStoneUsed -= Trigger;
                GambitManager.Instance.OnResurrectionStoneUsedNoLuck -= NopeEffect;
            }
        }

        private void NopeEffect()
        {
            // Fired when the stone is used but draws nothing.
            m_Gambit.Nope();
        }

        public override void Trigger()
        {
        }
    }
}
