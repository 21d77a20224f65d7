/*
 * When the board crumbles, rolls once for each white bishop and turns each winner to gold. It then
 * plays the gambit effect if at least one bishop changed, or calls Nope otherwise.
 */
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Chamberlain : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 2;

        private void Start()
        {
            CrumbleManager.Instance.OnCrumble += Behave;
        }

        private void Behave()
        {
            bool has = false;

            var pieces = PieceManager.Instance.GetWhitePieces();

            foreach (var p in pieces)
            {
                if (p.GetPieceType() != PieceType.BISHOP) continue;

                // Rolls are independent: with two bishops and the default 1 and 2, none, one or
                // both may turn gold.
                if (ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "CHAMBERLAIN_CHANCE"))
                {
                    p.Modifier.TurnToGold();
                    p.VisualEffect.TurnToGold();
                    p.VisualEffect.ChamberlainEffect();
                    has = true;
                }
            }

            // Also reached with no bishops at all, which counts as a miss.
            if (!has)
            {
                m_Gambit.Nope();
                return;
            }

            Trigger();
        }

        private void OnDestroy()
        {
            if (CrumbleManager.Instance) CrumbleManager.Instance.OnCrumble -= Behave;
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
