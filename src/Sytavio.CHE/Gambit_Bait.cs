/*
 * At the start of each player turn, rolls a chance to trap enemy pieces that threaten two or more
 * pieces. It then stops the sweat effect on pieces that no untrapped enemy still threatens. The
 * gambit's effect plays once if at least one enemy was trapped.
 */
using System.Collections;
using System.Collections.Generic;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Bait : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 3;
        
        private void Start()
        {
            TurnManager.Instance.OnPlayerTurn += Effect;
        }

        private void OnDestroy()
        {
            if (TurnManager.Instance)
            {
                TurnManager.Instance.OnPlayerTurn -= Effect;
            }
        }

        private void Effect()
        {
            // Waits just past FlowManager's ThreatenDelay, so threat lists are read after that
            // delay has run.
            StartCoroutine(CO_Effect(FlowManager.Instance.ThreatenDelay + 0.01f));
        }

        private IEnumerator CO_Effect(float threatenDelay)
        {
            yield return new WaitForSeconds(threatenDelay);

            bool success = false;
            List<BasePieceBehaviour> pieceSaves = new List<BasePieceBehaviour>();
            foreach (var piece in  EnemyManager.Instance.EnemyPieces)
            {
                // Enemies already trapped are skipped, as are those threatening fewer than 2
                // pieces. Each remaining enemy rolls its own 1 in 3 chance by default under the
                // BAIT_CHANCE key.
                if (piece.Modifier.IsTrapped)
                    continue;

                if (piece.ThreatenBehaviour.TreathenPieces.Count < 2)
                    continue;

                if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "BAIT_CHANCE"))
                    continue;

                piece.Modifier.Trap();
                piece.VisualEffect.BaitEffect();
                success = true;

                // Collects every piece threatened by a newly trapped enemy, without duplicates.
                foreach (var treatenPiece in piece.ThreatenBehaviour.TreathenPieces)
                {
                    if (!pieceSaves.Contains(treatenPiece))
                    {
                        pieceSaves.Add(treatenPiece);
                    }
                }
            }

            if (success)
            {
                // A piece still threatened by any untrapped enemy is removed from the list, so it
                // keeps sweating. For example, if a trapped enemy and a free enemy both threaten
                // piece P, P stays out of the list.
                foreach (var piece in  EnemyManager.Instance.EnemyPieces)
                {
                    if (!piece.Modifier.IsTrapped)
                    {
                        foreach (var treatenPiece in piece.ThreatenBehaviour.TreathenPieces)
                        {
                            if (pieceSaves.Contains(treatenPiece))
                            {
                                pieceSaves.Remove(treatenPiece);
                            }
                        }
                    }
                }

                foreach (var piece in pieceSaves)
                {
                    // Null entries are skipped before calling StopSweat on a piece's
                    // ThreatEffectBehaviour child.
                    if (piece != null)
                        piece.GetComponentInChildren<ThreatEffectBehaviour>().StopSweat();
                }
                
                Trigger();
            }
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
