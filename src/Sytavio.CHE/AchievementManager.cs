/*
 * Tracks Steam achievements and their backing stats through Steamworks. Achievement and stat API
 * names are kept as string constants, with integer thresholds alongside. Callers either unlock an
 * achievement outright through UnlockAchievement, or add to a stat through IncreaseAchievement,
 * which unlocks the achievement once the stat reaches its threshold. Both paths do nothing when
 * Steam is not initialized. Both end in CheckAchievement, which sets and stores an achievement
 * only when Steam reports it as still locked.
 */
using UnityEngine;
using Steamworks;

namespace Sytavio.CHE
{
    public class AchievementManager : Core.SingletonMonoBehaviour<AchievementManager>
	{
        /// <summary>
        /// Achievement API names passed to Steam; the numeric prefix is part of each name, so each
        /// string must match the name configured on Steam exactly.
        /// </summary>
        public const string ACH_WIN = "03_ACH_WIN";
        public const string ACH_TILES = "04_ACH_TILES";

        //Pieces
        public const string ACH_MAGNUS_MISSPLAY = "36_ACH_MAGNUS_MISSPLAY";
        public const string ACH_MAGNUS = "21_ACH_MAGNUS";
        public const string ACH_JUDITH = "22_ACH_JUDITH";
        public const string ACH_MASK = "23_ACH_MASK";
        public const string ACH_PORTAL = "24_ACH_PORTAL";
        public const string ACH_CLOCK = "25_ACH_CLOCK";
        public const string ACH_JAWBY = "26_ACH_JAWBY";
        public const string ACH_TAL = "27_ACH_TAL";
        public const string ACH_KASPAROV = "44_ACH_KASPAROV";

        //Secret
        public const string ACH_FULL_BOARD = "06_ACH_FULL_BOARD";
        public const string ACH_NO_REROLL = "28_ACH_NO_REROLL";
        public const string ACH_BILLIONAIRE = "29_ACH_BILLIONAIRE";
        public const string ACH_ALL_GAMBIT_UNLOCKED = "53_ACH_ALL_GAMBIT_UNLOCKED";
        public const string ACH_COMPLETIONIST = "45_ACH_COMPLETIONIST";
        public const string ACH_TUTORIAL = "00_ACH_TUTORIAL";
        public const string ACH_ROOK_DIFFICULTY = "30_ACH_ROOK_DIFFICULTY";
        public const string ACH_KNIGHT_DIFFICULTY = "31_ACH_KNIGHT_DIFFICULTY";
        public const string ACH_BISHOP_DIFFICULTY = "32_ACH_BISHOP_DIFFICULTY";
        public const string ACH_QUEEN_DIFFICULTY = "33_ACH_QUEEN_DIFFICULTY";
        public const string ACH_KING_DIFFICULTY = "34_ACH_KING_DIFFICULTY";


        //Actions
        public const string ACH_PROMOTION = "08_ACH_PROMOTION";
        public const string ACH_WAIT = "09_ACH_WAIT";
        public const string ACH_LAND = "07_ACH_LAND";
        public const string ACH_FISHING = "38_ACH_FISHING";
        public const string ACH_LEGENDARY = "37_ACH_LEGENDARY";
        public const string ACH_SELL_PIECE = "10_ACH_SELL_PIECE";
        public const string ACH_SELL_GAMBIT = "11_ACH_SELL_GAMBIT";
        public const string ACH_REACH_3 = "01_ACH_REACH_3";
        public const string ACH_REACH_5 = "02_ACH_REACH_5";
        public const string ACH_REACH_6 = "43_ACH_REACH_6";
        public const string ACH_BUY = "12_ACH_BUY";
        public const string ACH_CAPTURE = "19_ACH_CAPTURE";
        public const string ACH_FALL = "13_ACH_FALL";
        public const string ACH_9_KING = "40_ACH_9_KING";
        public const string ACH_FIND = "35_ACH_FIND";
        public const string ACH_SKIP = "20_ACH_SKIP";
        public const string ACH_REVOLUTION = "39_ACH_REVOLUTION";

        //Effects on gambits
        public const string ACH_PHANTOM = "14_ACH_PHANTOM";
        public const string ACH_PROTECT = "18_ACH_PROTECT";
        public const string ACH_BLESS = "15_ACH_BLESS";
        public const string ACH_GOLD = "16_ACH_GOLD";
        public const string ACH_TRAP = "17_ACH_TRAP";
        public const string ACH_NO_EFFECT = "42_ACH_NO_EFFECT";
        public const string ACH_QUEEN = "41_ACH_QUEEN";
        public const string ACH_UPGRADE = "05_ACH_UPGRADE";

        public const string ACH_NO_WHITE = "49_ACH_NO_WHITE";
        public const string ACH_NO_BLACK = "48_ACH_NO_BLACK";
        public const string ACH_NO_GAMBIT = "50_ACH_NO_GAMBIT";
        public const string ACH_NO_TILE = "51_ACH_NO_TILE";
        public const string ACH_NO_CHESS_PIECE = "52_ACH_NO_CHESS_PIECE";
        public const string ACH_SKIP_15 = "47_ACH_SKIP_15";

        //Stats
        public const string STAT_PROMOTION = "stat_promotion";
        public const string STAT_WAIT = "stat_wait";
        public const string STAT_LAND = "stat_land";
        public const string STAT_SELL_PIECE = "stat_sell_piece";
        public const string STAT_SELL_GAMBIT = "stat_sell_gambit";
        public const string STAT_BUY = "stat_buy_piece";
        public const string STAT_CAPTURE = "stat_capture";
        public const string STAT_SKIP = "stat_skip";
        public const string STAT_PHANTOM = "stat_phantom";
        public const string STAT_BLESS = "stat_bless";
        public const string STAT_GOLD = "stat_gold";
        public const string STAT_TRAP = "stat_trap";
        public const string STAT_PROTECT = "stat_protect";
        public const string STAT_REVOLUTION = "stat_revolution";

        //Limits
        public const int LIMIT_BILLIONAIRE = 300;
        public const int LIMIT_PROMOTION = 100;
        public const int LIMIT_LAND = 100;
        public const int LIMIT_WAIT = 100;
        public const int LIMIT_SELL_PIECE = 200;
        public const int LIMIT_SELL_GAMBIT = 100;
        public const int LIMIT_BUY_PIECE = 100;
        public const int LIMIT_CAPTURE = 1000;
        public const int LIMIT_SKIP = 100;
        public const int LIMIT_PHANTOM = 666;
        public const int LIMIT_BLESS = 100;
        public const int LIMIT_GOLD = 777;
        public const int LIMIT_TRAP = 100;
        public const int LIMIT_PROTECTION = 300;
        public const int LIMIT_REVOLUTION = 10;
        public const int LIMIT_SKIP_15 = 15;

        /// <summary>
        /// Adds valueToAdd to an integer stat and unlocks the achievement once the new total is at
        /// least valueToReach. For example, with a stored stat of 99, valueToAdd 1 and valueToReach
        /// 100, the total becomes 100 and the achievement is set.
        /// </summary>
        public void IncreaseAchievement(string achievementName, string statName, int valueToAdd, int valueToReach)
        {
            if (!SteamManager.Initialized)
                return;

            bool ach;

            // Once the achievement is unlocked, the stat is left untouched, so counting stops at
            // that point.
            SteamUserStats.GetAchievement(achievementName, out ach);

            if(ach == true)
                return;

            int stat;
            SteamUserStats.GetStat(statName, out stat);

            // No upper bound is applied, so the total can pass valueToReach when valueToAdd is
            // larger than 1.
            stat += valueToAdd;

            SteamUserStats.SetStat(statName, stat);

            Debug.Log("[STEAM SUCCESS] Achievement " + achievementName + " value = " + stat);

            // The comparison uses the new total, so a single large addition can cross the
            // threshold in one call.
            if (stat >= valueToReach)
                CheckAchievement(achievementName);

            // Commits the updated stat to Steam; SetStat alone changes only the local value until
            // StoreStats is called.
            SteamUserStats.StoreStats();
        }

        /// <summary>
        /// Unlocks an achievement directly, without reading or changing any stat.
        /// </summary>
        public void UnlockAchievement(string achievementName)
        {
            if (!SteamManager.Initialized)
                return;

            CheckAchievement(achievementName);
        }

        /// <summary>
        /// Sets the achievement only when Steam reports it as locked, and stores stats right away
        /// so the unlock is committed; an achievement that is already unlocked only produces a log
        /// line. Requires Steam to be initialized, which both public callers check first.
        /// </summary>
        private void CheckAchievement(string achievmentName)
        {
            bool ach;

            SteamUserStats.GetAchievement(achievmentName, out ach);

            if(ach == false)
            {
                Debug.Log("[STEAM SUCCESS] Achievement" + achievmentName + "completed");
                SteamUserStats.SetAchievement(achievmentName);
                SteamUserStats.StoreStats();
            }
            else
                Debug.Log("[STEAM SUCCESS] Achievement" + achievmentName + "already completed");
        }
    }
}
