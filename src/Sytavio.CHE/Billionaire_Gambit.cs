/*
 * On each enemy turn, rolls a keyed chance and, if it succeeds, pays one coin per white golden
 * piece in the scene.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Billionaire_Gambit : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 4;

        private void Start()
        {
            TurnManager.Instance.OnEnemyTurn += Behave;
        }

        private void OnDestroy()
        {
            if(TurnManager.Instance)
                TurnManager.Instance.OnEnemyTurn -= Behave;
        }

        private void Behave()
        {
            int count = 0;

            // A failed roll plays the gambit's Nope feedback and stops, paying nothing.
            if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "BILLIONAIRE_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }

            // Scans every piece in the scene and counts only white golden ones: with three of them
            // the player gets 3 coins, and with none the method returns with no sound or
            // highlight.
            BasePieceBehaviour[] goldenPieces = FindObjectsOfType<BasePieceBehaviour>();
            foreach (BasePieceBehaviour piece in goldenPieces)
            {
                if (piece.PieceColor == PieceColor.WHITE)
                {
                    if (piece.Modifier.IsGolden)
                        count++;
                }
            }

            if (count <= 0)
                return;

            AudioManager.Play(AudioEvents.Sell);
            Trigger();
            MoneyAnimationManager.Instance.SpawnMoney(transform, count);
            ChessDataManager.Instance.IncreaseCoin(count);
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
