/*
 * On each wait, rolls a chance; if it passes and the stock has room, plays the effect and adds a
 * queen to stock with the extra AddPiece flags false, false, true. Only a failed roll shows Nope,
 * and a full stock skips quietly after a passed roll.
 */
using UnityEngine;
using DG.Tweening;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_PhantomBride : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 2;

        #region INITIALIZE
        private void Start()
        {
            WaitManager.Instance.OnWait += Behave;
        }

        private void OnDestroy()
        {
            if (WaitManager.Instance)
            {
                WaitManager.Instance.OnWait -= Behave;
            }
        }
        #endregion

        #region BEHAVIOUR
        private void Behave()
        {
            if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "PHANTOM_BRIDE_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }

            if(!StockManager.Instance.RoomAvailable())
            {
                return;
            }
            Trigger();
            StockManager.Instance.AddPiece(PieceType.QUEEN, transform.position, false, false, true);

        }

        public override void Trigger()
        {
            VisualEffect();
        }
        #endregion
    }
}
