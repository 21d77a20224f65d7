/*
 * Once per player turn, when PieceManager reports a trapped piece, traps one more random living
 * enemy after a 0.1 delay. The gambit re-raises OnTrap for the new victim; because m_Used is
 * already true by then, its own Behave ignores that event, which keeps the effect from chaining.
 */
using UnityEngine;
using Sytavio.Core;
using System.Collections.Generic;

namespace Sytavio.CHE
{
    public class Gambit_SteelJawTrap : BaseGambit
    {
        private BasePieceBehaviour m_Piece;
        private bool m_Used;

        private void Start()
        {
            SingletonMonoBehaviour<PieceManager>.Instance.OnTrap += Behave;
            SingletonMonoBehaviour<TurnManager>.Instance.OnPlayerTurn += Reset;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<PieceManager>.Instance)
            {
                SingletonMonoBehaviour<PieceManager>.Instance.OnTrap -= Behave;
            }
            if (SingletonMonoBehaviour<TurnManager>.Instance)
            {
                SingletonMonoBehaviour<TurnManager>.Instance.OnPlayerTurn -= Reset;
            }
        }

        private void Reset() => m_Used = false;

        private void Behave(BasePieceBehaviour piece)
        {
            if(m_Used) return;
            
            // Marked used before the delayed trigger, so a second trap in the same turn cannot
            // queue another one.
            m_Used = true;
            m_Piece = piece;
            StartCoroutine(CO_Trigger(0.1f));
        }

        public override void Trigger()
        {
            // With one enemy or fewer there is nobody besides the trapped piece to pick.
            if (SingletonMonoBehaviour<EnemyManager>.Instance.EnemyPieces.Count <= 1) return;

            List<BasePieceBehaviour> enemyPieces = new List<BasePieceBehaviour>();
            foreach (BasePieceBehaviour p in SingletonMonoBehaviour<EnemyManager>.Instance.EnemyPieces)
            {
                // The piece that set this off and any dead pieces are excluded.
                if (p == m_Piece) continue;
                if (p.IsDead) continue;

                enemyPieces.Add(p);
            }

            if (enemyPieces.Count <= 0) return;

            int random = SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("STEEL_JAW", 0, enemyPieces.Count);
            enemyPieces[random].Modifier.TrapInstant(1);
            enemyPieces[random].VisualEffect.SteelJawTrapEffect();
            // Other OnTrap listeners see the new victim as a normal trap.
            SingletonMonoBehaviour<PieceManager>.Instance.OnTrap.Invoke(enemyPieces[random]);
        }
    }
}
