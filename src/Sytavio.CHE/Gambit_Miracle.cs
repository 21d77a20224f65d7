/*
 * When an enemy capture takes a piece that carries a benediction modifier, waits 0.7 seconds, then
 * adds a piece of the same type to stock if the stock has room and a chance roll passes. Behave
 * records the captured type in m_Type, the coroutine checks room and then the roll, and Trigger
 * adds a piece of the recorded type. A failed roll plays Nope, while a full stock ends quietly
 * before any roll is made.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sytavio.Core;
using DG.Tweening;

namespace Sytavio.CHE
{

    public class Gambit_Miracle : BaseGambit
    {
        [SerializeField] private float m_Numerator = 1;
        [SerializeField] private float m_Denumerator = 3;
        /// <summary>
        /// Starts as NONE and is overwritten by each qualifying capture, so a capture during
        /// another's 0.7 second wait changes the type both pending coroutines add.
        /// </summary>
        [SerializeField] private PieceType m_Type = PieceType.NONE;

        #region INITIALIZE
        private void Start()
        {
            EnemyManager.Instance.OnCapture += Behave;
        }

        private void OnDestroy()
        {
            if (EnemyManager.Instance)
            {
                EnemyManager.Instance.OnCapture -= Behave;
            }
        }
        #endregion

        #region BEHAVIOUR
        private void Behave(BasePieceBehaviour pieceBehaviour, BasePieceBehaviour behaviour, TileBehaviour arg3)
        {
            // The second argument is the captured piece, so the captured piece's modifier decides,
            // not the capturer's.
            if (!behaviour.Modifier.IsBenediction)
            {
                return;
            }
            m_Type = behaviour.GetPieceType();
            StartCoroutine(CO_Trigger());
        }

        private IEnumerator CO_Trigger()
        {
            yield return new WaitForSeconds(0.7f);
            if (!StockManager.Instance.RoomAvailable())
            {
                yield break;
            }

            if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "MIRACLE_CHANCE"))
            {
                m_Gambit.Nope();
                yield break;
            }
            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
            StockManager.Instance.AddPiece(m_Type,transform.position);

        }
        #endregion
    }
}
