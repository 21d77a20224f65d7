/*
 * On every capture reported by SelectionManager, rolls an m_Numerator in m_Denumerator chance (1
 * in 3 by default) under the key DINA_CHANCE and, on success, traps one random enemy piece that is
 * alive and not already trapped.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Dina : BaseGambit
    {
        [SerializeField] int m_Numerator = 1;
        [SerializeField] int m_Denumerator = 3;
        private void Start()
        {
            SelectionManager.Instance.OnCapture += Behave;
        }
        private void OnDestroy()
        {
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnCapture -= Behave;
            }
        }

        private void Behave(BasePieceBehaviour a, BasePieceBehaviour _, TileBehaviour __)
        {
            Trigger();
        }

        public override void Trigger()
        {
            if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "DINA_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }
            // Candidates exclude dead and already trapped enemies; if none remain after a
            // successful roll, nothing is trapped and no effect plays.
            List<BasePieceBehaviour> list = new List<BasePieceBehaviour>();
            foreach (var item in EnemyManager.Instance.EnemyPieces)
            {
                if (!item.Modifier.IsTrapped && !item.IsDead)
                {
                    list.Add(item);
                }
            }
            if (list.Count <= 0)
            {
                return;
            }
            int index = ChessDataManager.Instance.GetRandomOccurrence("DINA", 0, list.Count, -1);
            VisualEffect();
            // The chosen piece is trapped with TrapInstant(1), and OnTrap is then raised with it
            // so listeners see the new trap.
            list[index].Modifier.TrapInstant(1);
            list[index].VisualEffect.DinaEffect();
            PieceManager.Instance.OnTrap.Invoke(list[index]);
        }
    }
}
