/*
 * Keeps a bias per gambit focus and uses it to sometimes steer a gambit pick toward foci the
 * player has built up. Biases rise through IncreaseGambitInfluence and GiveRandomBoost. A focus
 * that wins a weighted pick is lowered again, so one focus cannot keep winning. MONEY and UTILITY
 * never take a stored bias: SetBias ignores them, and MONEY's bias comes from two settings chosen
 * by the current wave and coin count. Every random roll goes through a named occurrence on the
 * chess data manager.
 */
using System;
using System.Collections.Generic;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class BuildBalanceManager : SingletonMonoBehaviour<BuildBalanceManager>
    {
        [Header("SETTINGS")]
        [SerializeField] private float m_IncrementValue = 0.1f;
        /// <summary>
        /// Chance that GetWeightedRandomGambit tries a weighted pick at all. With 0.15, any roll
        /// above 0.15 returns no pick.
        /// </summary>
        [SerializeField, Range(0, 1)] private float m_MaxInfluence = 0.15f;
        
        
        [Header("=> Money Influence")]
        [SerializeField, Range(0, 25)] private int m_MinWaveToBoostMoney = 4;
        [SerializeField, Range(0, 100)] private int m_MaxMoneyToGetBoost = 10;
        [Space(5f)]
        [SerializeField, Range(0f, 1f)]
        private float m_MoneyInfluenceOnBoost = 0.4f;
        [SerializeField, Range(0f, 1f)]
        private float m_MoneyInfluenceOnDefault;

        public SerializableDictionary<Gambit_Focus, float> BuildValues => m_BuildValues;

        [Header("BUILD VALUE")]
        [SerializeField] private SerializableDictionary<Gambit_Focus, float> m_BuildValues = new SerializableDictionary<Gambit_Focus, float>();
        
        private float GetBiasForType(Gambit_Focus type)
        {
            return GetRawBias(type);
        }

        public Action OnUseWeightedRandom;

        /// <summary>
        /// Returns (true, focus) for a weighted pick or (false, NONE) when no pick is made. Each
        /// focus with a non-zero bias gets weight 1 + bias, and a roll scaled by the total lands in
        /// one focus's band, walked in key order. For example, PAWN 0.3 and ROOK 0.1 give weights
        /// 1.3 and 1.1, for a total of 2.4. A roll of 0.5 gives 1.2, inside PAWN's band; a roll of
        /// 0.8 gives 1.92, past 1.3, so ROOK wins. The winner is then dampened.
        /// </summary>
        public (bool, Gambit_Focus) GetWeightedRandomGambit(bool canBeDamped = true)
        {
            if (canBeDamped is false)
            {
                return (false, Gambit_Focus.NONE);
            }
            
            if (ChessDataManager.Instance.GetRandomOccurrence("WEIGHTED_RANDOM_GAMBIT_1", 0f, 1f) > m_MaxInfluence)
            {
                return (false, Gambit_Focus.NONE);
            }
             
            var values = new List<(Gambit_Focus type, float cumulativeValue)>();
            var totalValue = 0f;
            var defaultValue = 1f;
            var boostedValue = 0f;
            
            foreach (var type in BuildValues.Keys)
            {
                var bias = GetBiasForType(type);
            
                // Zero-bias foci are left out entirely rather than given the base weight of 1. If
                // every bias is zero, the total is 0, the list is empty and no pick is returned.
                if (bias == 0f)
                    continue;

                boostedValue = bias;
                var cumulative = defaultValue + boostedValue;
                
                values.Add((type, cumulative));
                totalValue += cumulative;
            }

            var randomValue = ChessDataManager.Instance.GetRandomOccurrence("WEIGHTED_RANDOM_GAMBIT_2", 0f, 1f) * totalValue;
            
            // Raised once the influence roll has passed, even when the walk below finds nothing.
            OnUseWeightedRandom?.Invoke();
            
            var runningTotal = 0f;
            
            foreach (var (type, cumulative) in values)
            {
                runningTotal += cumulative;
                if (randomValue <= runningTotal)
                {
                    Debug.Log("Dampen :" + type.ToString());
                    DampenBiasForType(type);
                    return (true, type);
                }
            }
        
            return (false, Gambit_Focus.NONE);
        }

        /// <summary>
        /// Lowers a winning focus by 0.2 but keeps it at 0.01 or more, so it stays non-zero and
        /// remains in the weighted pool: 0.15 becomes 0.01 and 0.5 becomes 0.3. MONEY and UTILITY
        /// are skipped.
        /// </summary>
        private void DampenBiasForType(Gambit_Focus type, float damper = 0.2f)
        {
            if (type == Gambit_Focus.MONEY || type == Gambit_Focus.UTILITY)
            {
                return;
            }
            
            float currentValue = GetRawBias(type);
            SetBias(type, Mathf.Max(0.01f, currentValue - damper));
        }

        public void SetBias(Gambit_Focus type, float value)
        {
            // MONEY and UTILITY writes are dropped, so increases and dampening never change them.
            if (type == Gambit_Focus.UTILITY || type == Gambit_Focus.MONEY)
            {
                return;
            }
            
            BuildValues[type] = value;
        }

        public float GetRawBias(Gambit_Focus type)
        {
            // MONEY's bias depends on ShouldBoostMoney and the two money settings; every other
            // focus reads its stored value.
            return type == Gambit_Focus.MONEY ? ShouldBoostMoney() ? m_MoneyInfluenceOnBoost : m_MoneyInfluenceOnDefault : BuildValues[type];
        }

        private bool ShouldBoostMoney()
        {
            bool outCome = ChessDataManager.Instance.CurrentWave > m_MinWaveToBoostMoney && ChessDataManager.Instance.Coins <= m_MaxMoneyToGetBoost;
            
            Debug.Log("BOOST MONEY : " + outCome);
            return outCome;
        }

        public void IncreaseGambitInfluence(Gambit_Focus focus, float increment = -1)
        {
            // -1 is the marker for the default step, so an explicit increment of -1 cannot be
            // passed.
            if (increment == -1)
            {
                increment = m_IncrementValue;
            }
            float val = GetRawBias(focus);
            SetBias(focus, val + increment);
        }

        public void GiveRandomBoost()
        {
            // Adds 0.3 to two different foci.
            float boostValue = 0.3f;
            int lastBoost = -1;
            for (int i = 0; i < 2; i++)
            {
                int occurence = ChessDataManager.Instance.GetRandomOccurrence("RANDOM_BOOST", 0, 20);

                // Redraws until the value is neither 6 nor 7, differs from the first boost on the
                // second pass, and its focus has enough gambits unlocked. The unlock check casts
                // the raw number to Gambit_Focus, while the switch below maps numbers to foci by
                // hand, so the two mappings must agree.
                while ((i == 1 && occurence == lastBoost) || !GambitLibrary.Instance.EnoughGambitUnlocked((Gambit_Focus)occurence) || (occurence == 6 || occurence == 7))
                {
                    occurence = ChessDataManager.Instance.GetRandomOccurrence("RANDOM_BOOST", 0, 20);
                }

                lastBoost = occurence;
                switch (occurence)
                {
                    case 0:
                        IncreaseGambitInfluence(Gambit_Focus.PAWN, boostValue);
                        Debug.Log("INCREASE PAWN INFLUENCE");
                        break;
                    case 1:
                        IncreaseGambitInfluence(Gambit_Focus.ROOK, boostValue);
                        Debug.Log("INCREASE ROOK INFLUENCE");
                        break;
                    case 2:
                        IncreaseGambitInfluence(Gambit_Focus.KNIGHT, boostValue);
                        Debug.Log("INCREASE KNIGHT INFLUENCE");
                        break;
                    case 3:
                        IncreaseGambitInfluence(Gambit_Focus.BISHOP, boostValue);
                        Debug.Log("INCREASE BISHOP INFLUENCE");
                        break;
                    case 4:
                        IncreaseGambitInfluence(Gambit_Focus.QUEEN, boostValue);
                        Debug.Log("INCREASE QUEEN INFLUENCE");
                        break;
                    case 5:
                        IncreaseGambitInfluence(Gambit_Focus.KING, boostValue);
                        Debug.Log("INCREASE KING INFLUENCE");
                        break;
                    case 8:
                        IncreaseGambitInfluence(Gambit_Focus.PROMOTION, boostValue);
                        Debug.Log("INCREASE PROMOTION INFLUENCE");
                        break;
                    case 9:
                        IncreaseGambitInfluence(Gambit_Focus.BLESS, boostValue);
                        Debug.Log("INCREASE BLESS INFLUENCE");
                        break;
                    case 10:
                        IncreaseGambitInfluence(Gambit_Focus.GOLDEN, boostValue);
                        Debug.Log("INCREASE GOLDEN INFLUENCE");
                        break;
                    case 11:
                        IncreaseGambitInfluence(Gambit_Focus.PROTECTIVE, boostValue);
                        Debug.Log("INCREASE PROTECTIVE INFLUENCE");
                        break;
                    case 12:
                        IncreaseGambitInfluence(Gambit_Focus.TRAP, boostValue);
                        Debug.Log("INCREASE TRAP INFLUENCE");
                        break;
                    case 13:
                        IncreaseGambitInfluence(Gambit_Focus.WAIT, boostValue);
                        Debug.Log("INCREASE WAIT INFLUENCE");
                        break;
                    case 14:
                        IncreaseGambitInfluence(Gambit_Focus.PHANTOM, boostValue);
                        Debug.Log("INCREASE PHANTOM INFLUENCE");
                        break;
                    case 15:
                        IncreaseGambitInfluence(Gambit_Focus.LANDING, boostValue);
                        Debug.Log("INCREASE LANDING INFLUENCE");
                        break;
                    case 16:
                        IncreaseGambitInfluence(Gambit_Focus.SACRIFICE, boostValue);
                        Debug.Log("INCREASE SACRIFICE INFLUENCE");
                        break;
                    case 17:
                        IncreaseGambitInfluence(Gambit_Focus.PIECE_SELLER, boostValue);
                        Debug.Log("INCREASE PIECE SELLER INFLUENCE");
                        break;
                    case 18:
                        IncreaseGambitInfluence(Gambit_Focus.GAMBIT_SELLER, boostValue);
                        Debug.Log("INCREASE GAMBIT SELLER INFLUENCE");
                        break;
                    case 19:
                        IncreaseGambitInfluence(Gambit_Focus.CRUMBLE, boostValue);
                        Debug.Log("INCREASE CRUMBLE INFLUENCE");
                        break;
                }
            }
        }
    }
}
