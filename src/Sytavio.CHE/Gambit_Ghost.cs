/*
 * Only holds GambitManager.GhostActivated true from Start until OnDestroy clears it; Trigger does
 * nothing.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Ghost : BaseGambit
    {
        BasePieceBehaviour m_Piece;

        private void Start()
        {
            GambitManager.Instance.GhostActivated = true;
        }
        private void OnDestroy()
        {
            if (GambitManager.Instance)
            {
                GambitManager.Instance.GhostActivated = false;
            }
        }

        public override void Trigger()
        {

        }
    }
}
