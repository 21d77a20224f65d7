/*
 * Holds one chaos-mode reward chosen elsewhere and grants it when GetReward is called with a spawn
 * transform. The meaning of Value depends on RewardType: a coin amount for money, a piece type for
 * pieces, and unused for gambits, which are looked up by GambitID.
 */
using System;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ChaosReward
    {
        public ChaosRewardType RewardType;
        public ChaosRewardRarity RewardRarity;
        public int Value;
        public int RewardCount;
        public string GambitID = "";


        public ChaosReward(ChaosRewardType rewardType, ChaosRewardRarity rarity, int value, int rewardCount, string gambitID)
        {
            RewardType = rewardType;
            RewardRarity = rarity;
            Value = value;
            RewardCount = rewardCount;
            GambitID = gambitID;
        }


        public void GetReward(Transform placeToSpawnReward)
        {
            switch (RewardType)
            {
                case ChaosRewardType.MONEY:
                    Core.SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(placeToSpawnReward, Value);
                    Core.SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(Value);
                    break;
                case ChaosRewardType.PIECE:
                    // Stock room is rechecked before each piece, so once the stock fills, the rest
                    // of the count is dropped.
                    for (int i = 0; i < RewardCount; i++)
                    {
                        if (Core.SingletonMonoBehaviour<StockManager>.Instance.RoomAvailable() == true)
                        {
                            Core.SingletonMonoBehaviour<StockManager>.Instance.AddPiece((PieceType)Value, placeToSpawnReward.position);
                        }
                    }

                    break;
                case ChaosRewardType.GAMBIT:
                    // When the gambit manager is full, nothing is granted for this reward.
                    if (Core.SingletonMonoBehaviour<GambitManager>.Instance.IsFull() == false)
                    {
                        Core.SingletonMonoBehaviour<GambitLibrary>.Instance.SpawnGambit(GambitID, placeToSpawnReward);
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
