/*
 * Rolls a named random occurrence against numerator / denominator and raises events on success.
 */
using System;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ChanceManager : SingletonMonoBehaviour<ChanceManager>
    {
        public Action OnThanksToChance;
        public Action OnChance;
        
        private bool m_BoostChance;
        public bool BoostChance
        {
            get => m_BoostChance;
            set => m_BoostChance = value;
        }
        public bool ComputeChance(float numerator, float denominator, string occurrenceName)
        {
            var random = ChessDataManager.Instance.GetRandomOccurrence(occurrenceName, 0f, 1f);

            // Patience doubles the odds, and the boost doubles them again. OnThanksToChance marks
            // a win that only the boost allowed: at 1/4, a roll of 0.4 fails without the boost but
            // passes with it.
            if (DataManager.Instance.Data.Patience_Used)
            {
                numerator *= 2;
            }
            
            if (m_BoostChance)
            {
                if (random <= numerator / denominator)
                {
                    OnChance?.Invoke();
                    return true;
                }
                
                if (random <= numerator * 2 / denominator)
                {
                    OnChance?.Invoke();
                    OnThanksToChance?.Invoke();
                    return true;
                }
            }

            if (random <= numerator / denominator)
            {
                OnChance?.Invoke();
            }
            
            return random <= numerator / denominator;
        }
    }
}
