/*
 * Turns gameplay events raised by the other manager singletons into achievement unlocks and
 * progress increments on AchievementManager. Start attaches one handler per event, and OnDestroy
 * detaches the same handlers, skipping any manager whose Instance is already null. Most handlers
 * forward straight to UnlockAchievement or IncreaseAchievement. Others first read shared state
 * from DataManager, ChessDataManager, StatManager, PieceManager, BoardManager or
 * GambitUnlockManager, and some wait in a coroutine before reading it. Behave reacts to
 * GameManager state transitions to grant wave, board-setup and end-of-run achievements.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sytavio.Core;
using System;

namespace Sytavio.CHE
{
    /// <summary>
    /// Holds no achievement data of its own: every decision reads state owned by other singletons,
    /// so a handler's result depends on what those managers hold when it runs.
    /// </summary>
    public class AchievementCheckerManager : SingletonMonoBehaviour<AchievementCheckerManager>
    {
        /// <summary>
        /// Public hook with no parameters. Start adds CheckMedalAchievement to it, so whoever
        /// invokes it runs the completionist check. Nothing in this class invokes it.
        /// </summary>
        public Action OnCheckMedals;

        /// <summary>
        /// Subscribing in Start rather than Awake means the Awake of every singleton loaded with
        /// this object has already run, so their Instance references are set. Each += here has a
        /// matching -= in OnDestroy; adding a subscription without its removal leaves a handler on
        /// a manager that outlives this object.
        /// </summary>
        void Start()
        {
            SingletonMonoBehaviour<BossManager>.Instance.onWinComputer += CheckAchievementComputer;
            SingletonMonoBehaviour<BossManager>.Instance.onWinGeisha += CheckAchievementGeisha;
            SingletonMonoBehaviour<BossManager>.Instance.onWinMask += CheckAchievementMask;
            SingletonMonoBehaviour<BossManager>.Instance.onWinPhantom += CheckAchievementPhantom;
            SingletonMonoBehaviour<BossManager>.Instance.onWinClock += CheckAchievementClock;
            SingletonMonoBehaviour<BossManager>.Instance.onWinDeer += CheckAchievementDeer;
            SingletonMonoBehaviour<BossManager>.Instance.onWinFish += CheckAchievementFish;
            SingletonMonoBehaviour<BossManager>.Instance.onWinFinal += CheckAchievementFinal;
            // The handler name is spelled CheckAchievementCompterSamePiece; it must match exactly
            // in OnDestroy for the removal to work.
            SingletonMonoBehaviour<BossManager>.Instance.OnComputerSamePiece += CheckAchievementCompterSamePiece;
            SingletonMonoBehaviour<ChessDataManager>.Instance.OnCoinIncreased += CheckBillionaireAchievement;
            SingletonMonoBehaviour<ChessDataManager>.Instance.OnMaxUpgrade += CheckMaxUpgradeAchievement;
            SingletonMonoBehaviour<ChessDataManager>.Instance.OnGetLegendaryInGachapon += CheckLegendaryGambitAchievement;
            SingletonMonoBehaviour<CrumbleManager>.Instance.OnWinThanksToFallingEnemy += CheckFallAchievement;
            SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture += CheckBlessingAchievement;
            SingletonMonoBehaviour<EnemyManager>.Instance.OnSkip += CheckSkipAchievement;
            // OnSkip carries two handlers: one counts skips, the other checks the flow index. Both
            // run on every skip, in the order they were added.
            SingletonMonoBehaviour<EnemyManager>.Instance.OnSkip += CheckAchievementSkip15;
            SingletonMonoBehaviour<GambitUnlockManager>.Instance.OnUnlockGambit += CheckAchievementUnlockGambit;
            // Both gambit-unlock handlers ignore which gambit was unlocked and re-check global
            // state, so every single unlock re-runs both checks.
            SingletonMonoBehaviour<GambitUnlockManager>.Instance.OnUnlockGambit += CheckAchievementHiddenGambit;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
            SingletonMonoBehaviour<PieceManager>.Instance.OnProtectPiece += CheckShieldAchievement;
            SingletonMonoBehaviour<PieceManager>.Instance.OnPhantomPieceDisappear += CheckVanishAchievement;
            SingletonMonoBehaviour<PieceManager>.Instance.OnGoldenizePiece += CheckGoldenAchievement;
            SingletonMonoBehaviour<PieceManager>.Instance.OnBuyPiece += CheckBuyPieceAchievement;
            // CheckTrapAchievement is overloaded. The compiler binds the one-argument version here
            // and the two-argument version on the next line, chosen by each event's delegate
            // signature.
            SingletonMonoBehaviour<PieceManager>.Instance.OnTrap += CheckTrapAchievement;
            // Using a hunter tile raises OnHunterTileUsed, which both adds trap progress and,
            // through the subscription further down, starts the five-tile check.
            SingletonMonoBehaviour<TileManager>.Instance.OnHunterTileUsed += CheckTrapAchievement;
            SingletonMonoBehaviour<PromotionManager>.Instance.OnPromotePlayer += CheckPromotionAchievement;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame += CheckLandAchievement;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += CheckCaptureAchievement;
            SingletonMonoBehaviour<SellManager>.Instance.OnSellPiece += CheckSellPieceAchievement;
            SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit += CheckSellGambitAchievement;
            SingletonMonoBehaviour<TileManager>.Instance.OnCursedTileWithNoEffectUsed += CheckAchievementPawnNoEffect;
            SingletonMonoBehaviour<TileManager>.Instance.OnModifyTile += CheckFullBoardAchievement;
            // These five tile events share CheckTileAchievement, which ignores its arguments.
            // Whichever of them fires, the same check of all five flags runs.
            SingletonMonoBehaviour<TileManager>.Instance.OnGoldenTileUsed += CheckTileAchievement;
            SingletonMonoBehaviour<TileManager>.Instance.OnBenedictionTileUsed += CheckTileAchievement;
            SingletonMonoBehaviour<TileManager>.Instance.OnProtectiveTileUsed += CheckTileAchievement;
            SingletonMonoBehaviour<TileManager>.Instance.OnPhantomTileUsed += CheckTileAchievement;
            SingletonMonoBehaviour<TileManager>.Instance.OnHunterTileUsed += CheckTileAchievement;
            SingletonMonoBehaviour<TutorialManager>.Instance.OnFinishTutorial += CheckTutorialAchievement;
            SingletonMonoBehaviour<WaitManager>.Instance.OnWait += CheckWaitAchievement;
            
            // Subscribed to this object's own delegate, so external callers trigger the medal
            // check only by invoking OnCheckMedals.
            OnCheckMedals += CheckMedalAchievement;
        }

        /// <summary>
        /// Each block is guarded because a singleton may already be destroyed during scene
        /// teardown. Removing a handler that was never added is a no-op for C# delegates, so an
        /// extra -= does no harm.
        /// </summary>
        void OnDestroy()
        {
            if (SingletonMonoBehaviour<BossManager>.Instance != null)
            {
                SingletonMonoBehaviour<BossManager>.Instance.onWinComputer -= CheckAchievementComputer;
                SingletonMonoBehaviour<BossManager>.Instance.onWinGeisha -= CheckAchievementGeisha;
                SingletonMonoBehaviour<BossManager>.Instance.onWinMask -= CheckAchievementMask;
                SingletonMonoBehaviour<BossManager>.Instance.onWinPhantom -= CheckAchievementPhantom;
                SingletonMonoBehaviour<BossManager>.Instance.onWinClock -= CheckAchievementClock;
                SingletonMonoBehaviour<BossManager>.Instance.onWinDeer -= CheckAchievementDeer;
                SingletonMonoBehaviour<BossManager>.Instance.onWinFish -= CheckAchievementFish;
                SingletonMonoBehaviour<BossManager>.Instance.onWinFinal -= CheckAchievementFinal;
                SingletonMonoBehaviour<BossManager>.Instance.OnComputerSamePiece -= CheckAchievementCompterSamePiece;
            }
            if (SingletonMonoBehaviour<ChessDataManager>.Instance != null)
            {
                SingletonMonoBehaviour<ChessDataManager>.Instance.OnCoinIncreased -= CheckBillionaireAchievement;
                SingletonMonoBehaviour<ChessDataManager>.Instance.OnMaxUpgrade -= CheckMaxUpgradeAchievement;
                SingletonMonoBehaviour<ChessDataManager>.Instance.OnGetLegendaryInGachapon -= CheckLegendaryGambitAchievement;
            }
            if (SingletonMonoBehaviour<CrumbleManager>.Instance != null)
            {
                SingletonMonoBehaviour<CrumbleManager>.Instance.OnWinThanksToFallingEnemy -= CheckFallAchievement;
            }
            if (SingletonMonoBehaviour<EnemyManager>.Instance != null)
            {
                SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture -= CheckBlessingAchievement;
                SingletonMonoBehaviour<EnemyManager>.Instance.OnSkip -= CheckSkipAchievement;
                SingletonMonoBehaviour<EnemyManager>.Instance.OnSkip -= CheckAchievementSkip15;
            }
            if (SingletonMonoBehaviour<GambitManager>.Instance != null)
            {
                SingletonMonoBehaviour<GambitUnlockManager>.Instance.OnUnlockGambit -= CheckAchievementUnlockGambit;
                SingletonMonoBehaviour<GambitUnlockManager>.Instance.OnUnlockGambit -= CheckAchievementHiddenGambit;
            }
            if (SingletonMonoBehaviour<GameManager>.Instance != null)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }
            if (SingletonMonoBehaviour<PieceManager>.Instance != null)
            {
                SingletonMonoBehaviour<PieceManager>.Instance.OnProtectPiece -= CheckShieldAchievement;
                SingletonMonoBehaviour<PieceManager>.Instance.OnPhantomPieceDisappear -= CheckVanishAchievement;
                SingletonMonoBehaviour<PieceManager>.Instance.OnGoldenizePiece -= CheckGoldenAchievement;
                SingletonMonoBehaviour<PieceManager>.Instance.OnBuyPiece -= CheckBuyPieceAchievement;
                SingletonMonoBehaviour<PieceManager>.Instance.OnTrap -= CheckTrapAchievement;
            }
            if (SingletonMonoBehaviour<PromotionManager>.Instance != null)
            {
                SingletonMonoBehaviour<PromotionManager>.Instance.OnPromotePlayer -= CheckPromotionAchievement;
            }
            if (SingletonMonoBehaviour<SelectionManager>.Instance != null)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame -= CheckLandAchievement;
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= CheckCaptureAchievement;
            }
            if (SingletonMonoBehaviour<SellManager>.Instance != null)
            {
                SingletonMonoBehaviour<SellManager>.Instance.OnSellPiece -= CheckSellPieceAchievement;
                SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit -= CheckSellGambitAchievement;
            }
            if (SingletonMonoBehaviour<TileManager>.Instance != null)
            {
                SingletonMonoBehaviour<TileManager>.Instance.OnCursedTileWithNoEffectUsed -= CheckAchievementPawnNoEffect;
                SingletonMonoBehaviour<TileManager>.Instance.OnModifyTile -= CheckFullBoardAchievement;
                SingletonMonoBehaviour<TileManager>.Instance.OnGoldenTileUsed -= CheckTileAchievement;
                SingletonMonoBehaviour<TileManager>.Instance.OnBenedictionTileUsed -= CheckTileAchievement;
                SingletonMonoBehaviour<TileManager>.Instance.OnProtectiveTileUsed -= CheckTileAchievement;
                SingletonMonoBehaviour<TileManager>.Instance.OnPhantomTileUsed -= CheckTileAchievement;
                SingletonMonoBehaviour<TileManager>.Instance.OnHunterTileUsed -= CheckTileAchievement;
                // The hunter tile carries two handlers, so both must be removed here to match the
                // two subscriptions made in Start.
                SingletonMonoBehaviour<TileManager>.Instance.OnHunterTileUsed -= CheckTrapAchievement;
            }
            if (SingletonMonoBehaviour<TutorialManager>.Instance != null)
            {
                SingletonMonoBehaviour<TutorialManager>.Instance.OnFinishTutorial -= CheckTutorialAchievement;
            }
            if (SingletonMonoBehaviour<WaitManager>.Instance != null)
            {
                SingletonMonoBehaviour<WaitManager>.Instance.OnWait -= CheckWaitAchievement;
            }
            // Own delegate, so no null guard is needed; this removes the handler added at the end
            // of Start.
            OnCheckMedals -= CheckMedalAchievement;
        }
        #region Callbacks
        /// <summary>
        /// Runs on every skip. It unlocks once the one-based value of FlowIndex reaches 15:
        /// FlowIndex 13 gives 14 and does nothing, while FlowIndex 14 gives 15 and unlocks.
        /// </summary>
        void CheckAchievementSkip15()
        {
            if(SingletonMonoBehaviour<ChessDataManager>.Instance.FlowIndex + 1 >= 15)
            {
                SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("47_ACH_SKIP_15");
            }
        }
        /// <summary>
        /// Both arguments are ignored. The decision is deferred to a coroutine so that it reads the
        /// saved flags later rather than at the moment the event fires.
        /// </summary>
        void CheckTileAchievement(BasePieceBehaviour a, TileBehaviour __)
        {
            StartCoroutine(CO_CheckTileAchievement());
        }
        /// <summary>
        /// Waits 0.6 seconds, then requires all five tile-used flags in DataManager's data. The
        /// first false flag ends the coroutine, and nothing is recorded for this attempt. The next
        /// tile event starts a fresh check, so the achievement unlocks on the first event after all
        /// five flags are true.
        /// </summary>
        IEnumerator CO_CheckTileAchievement()
        {
            // Overlapping tile events each start their own coroutine. Every coroutine that finds
            // all flags set calls UnlockAchievement.
            yield return new WaitForSeconds(0.6f);
            if(!DataManager.Instance.Data.GoldenTileUsed)
            {
                yield break;
            }
            if (!DataManager.Instance.Data.BlessedTileUsed)
            {
                yield break;
            }
            if (!DataManager.Instance.Data.ProtectiveTileUsed)
            {
                yield break;
            }
            if (!DataManager.Instance.Data.PhantomTileUsed)
            {
                yield break;
            }
            if (!DataManager.Instance.Data.HunterTileUsed)
            {
                yield break;
            }
            // Reached only when none of the five yield break branches above was taken.
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("04_ACH_TILES");
        }
        void CheckTutorialAchievement()
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("00_ACH_TUTORIAL");
        }
        void CheckLegendaryGambitAchievement()
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("37_ACH_LEGENDARY");
        }
        void CheckAchievementCompterSamePiece()
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("36_ACH_MAGNUS_MISSPLAY");
        }
        void CheckMaxUpgradeAchievement()
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("05_ACH_UPGRADE");
        }
        void CheckFallAchievement()
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("13_ACH_FALL");
        }
        /// <summary>
        /// Runs after every tile modification. It unlocks only when every cell of the board array
        /// is non-null and reports IsModified. Any empty cell or unmodified tile returns at once
        /// without unlocking.
        /// </summary>
        void CheckFullBoardAchievement()
        {
            var board = SingletonMonoBehaviour<BoardManager>.Instance.Board;

            // GetUpperBound gives the last index, not a count. For a board indexed 0 to 7 it
            // returns 7, so the inclusive <= loops below visit all eight rows and columns.
            int nbLine = board.GetUpperBound(0);
            int nbCol = board.GetUpperBound(1);
            bool allTileBlue = true;
            for (int line = board.GetLowerBound(0); line <= nbLine && allTileBlue; line++)
            {
                for (int col = board.GetLowerBound(1); col <= nbCol; col++)
                {
                    var currentTile = board[line, col];
                    // An empty cell counts as unmodified and blocks the achievement, as the else
                    // branch shows.
                    if (currentTile != null)
                    {
                        if (currentTile.IsModified() == false)
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                    
                }
            }
            // Reached only if both loops finish without returning, meaning every cell passed.
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("06_ACH_FULL_BOARD");
        }
        void CheckAchievementPawnNoEffect()
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("42_ACH_NO_EFFECT");
        }
        /// <summary>
        /// Compares the size of the unlocked-gambit collection with the literal 200. Only an exact
        /// match unlocks; 199 or 201 entries return without unlocking.
        /// </summary>
        void CheckAchievementUnlockGambit(SO_Gambit a)
        {
            if(DataManager.Instance.Data.GambitUnlocked.Count != 200) {
                return;
            }
           SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("53_ACH_ALL_GAMBIT_UNLOCKED");
        }
        /// <summary>
        /// Unlocks only when every one of the six IDs in the array is reported unlocked. A single
        /// missing ID returns early. The array is rebuilt on every call, and entries must match the
        /// IDs GambitUnlockManager uses.
        /// </summary>
        void CheckAchievementHiddenGambit(SO_Gambit a)
        {
            string[] hidden = new string[]
            {
                "druid",
                "lavander",
                "witch",
                "merchant-mask",
                "old-idol",
                "afk"
            };

            // The order of the IDs does not change the result; it only decides which missing ID
            // triggers the early return.
            foreach (var item in hidden)
            {
                if(!SingletonMonoBehaviour<GambitUnlockManager>.Instance.IsUnlocked(item)) {
                    return;
                }
            }
           SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("35_ACH_FIND");
        }
        void CheckAchievementComputer()
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("21_ACH_MAGNUS");
        }
        void CheckAchievementGeisha()
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("22_ACH_JUDITH");
        }
        void CheckAchievementMask()
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("23_ACH_MASK");
        }
        void CheckAchievementPhantom()
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("24_ACH_PORTAL");
        }
        void CheckAchievementClock()
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("25_ACH_CLOCK");
        }
        /// <summary>
        /// Beating this boss always unlocks its own achievement first. The loop then grants a
        /// second achievement if any placed gambit has the given name.
        /// </summary>
        void CheckAchievementFish()
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("26_ACH_JAWBY");
            // Each place holding the named gambit calls UnlockAchievement again, so two such
            // places produce two calls for the same ID.
            foreach (var gambitPlace in SingletonMonoBehaviour<GambitManager>.Instance.GambitPlaces)
            {
                // The null check skips empty gambit places before the name is read through
                // CurrentGambit.Info.
                if(gambitPlace.CurrentGambit != null && gambitPlace.CurrentGambit.Info.GambitName.Equals("bait_name"))
                {
                    SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("38_ACH_FISHING");
                }
            }
        }
        void CheckAchievementDeer()
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("27_ACH_TAL");
        }
        void CheckAchievementFinal()
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("44_ACH_KASPAROV");
        }
        /// <summary>
        /// Progress handlers pass an achievement ID, a stat name, the value 1 and a per-achievement
        /// final argument (100 here). How the stat is stored and compared is handled inside
        /// AchievementManager.IncreaseAchievement.
        /// </summary>
        void CheckBuyPieceAchievement(PieceType a)
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.IncreaseAchievement("12_ACH_BUY", "stat_buy_piece", 1, 100);
        }
        void CheckSkipAchievement()
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.IncreaseAchievement("20_ACH_SKIP", "stat_skip", 1, 100);
        }
        void CheckLandAchievement(BasePieceBehaviour a, TileBehaviour __)
        {
           SingletonMonoBehaviour<AchievementManager>.Instance.IncreaseAchievement("07_ACH_LAND", "stat_land", 1, 100);
        }
        void CheckTrapAchievement(BasePieceBehaviour a)
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.IncreaseAchievement("17_ACH_TRAP", "stat_trap", 1, 100);
        }
        /// <summary>
        /// Two-argument overload, bound to the hunter-tile event. It feeds the same achievement and
        /// stat as the piece-trap overload above, so both sources add to one counter.
        /// </summary>
        void CheckTrapAchievement(BasePieceBehaviour a, TileBehaviour __)
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.IncreaseAchievement("17_ACH_TRAP", "stat_trap", 1, 100);
        }
        void CheckGoldenAchievement(BasePieceBehaviour a)
        {
            // Unlike most handlers, the final argument here is 777; the phantom, capture, protect
            // and sell-piece handlers below also use values other than 100.
            SingletonMonoBehaviour<AchievementManager>.Instance.IncreaseAchievement("16_ACH_GOLD", "stat_gold", 1, 777);
        }
        void CheckVanishAchievement(BasePieceBehaviour a)
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.IncreaseAchievement("14_ACH_PHANTOM", "stat_phantom", 1, 666);
        }
        void CheckWaitAchievement()
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.IncreaseAchievement("09_ACH_WAIT", "stat_wait", 1, 100);
        }
        /// <summary>
        /// Bound to EnemyManager.OnCapture. Only the second argument is inspected, and progress
        /// counts only when that piece's Modifier reports IsBenediction.
        /// </summary>
        void CheckBlessingAchievement(BasePieceBehaviour a, BasePieceBehaviour playerPiece, TileBehaviour __)
        {
            if (playerPiece.Modifier.IsBenediction)
            {
                SingletonMonoBehaviour<AchievementManager>.Instance.IncreaseAchievement("15_ACH_BLESS", "stat_bless", 1, 100);
            }
        }
        /// <summary>
        /// Every capture adds capture progress. The extra counter advances only when the first
        /// piece is a PAWN and the second a KING, so a pawn taking a king advances both.
        /// </summary>
        void CheckCaptureAchievement(BasePieceBehaviour playerPiece, BasePieceBehaviour enemyPiece, TileBehaviour arg3)
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.IncreaseAchievement("19_ACH_CAPTURE", "stat_capture", 1, 1000);
            if(playerPiece.GetPieceType() == PieceType.PAWN && enemyPiece.GetPieceType() == PieceType.KING)
            {
                SingletonMonoBehaviour<AchievementManager>.Instance.IncreaseAchievement("39_ACH_REVOLUTION", "stat_revolution", 1, 10);
            }
        }
        void CheckShieldAchievement(BasePieceBehaviour a)
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.IncreaseAchievement("18_ACH_PROTECT", "stat_protect", 1, 300);
        }
        void CheckPromotionAchievement(PieceType a)
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.IncreaseAchievement("08_ACH_PROMOTION", "stat_promotion", 1, 100);
        }
        void CheckSellGambitAchievement(GambitBehaviour a)
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.IncreaseAchievement("11_ACH_SELL_GAMBIT", "stat_sell_gambit", 1, 100);
        }
        void CheckSellPieceAchievement(BasePieceBehaviour a)
        {
            SingletonMonoBehaviour<AchievementManager>.Instance.IncreaseAchievement("10_ACH_SELL_PIECE", "stat_sell_piece", 1, 200);
        }
        /// <summary>
        /// Runs on every coin increase and unlocks whenever the coin total is 300 or more. Later
        /// increases past that point call UnlockAchievement again for the same ID.
        /// </summary>
        private void CheckBillionaireAchievement()
        {
            if(SingletonMonoBehaviour<ChessDataManager>.Instance.Coins >= 300)
            {
                SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("29_ACH_BILLIONAIRE");
            }
        }

        /// <summary>
        /// Acts only on three transitions: SHOP to BOARD_PLACEMENT for wave milestones,
        /// BOARD_PLACEMENT to INGAME for the army-composition checks, and any entry into RESULT for
        /// end-of-run achievements. Other transitions do nothing.
        /// </summary>
        void Behave(State state)
        {
            // Checking PreviousState as well as state limits the wave check to entering placement
            // from the shop. The milestones match only waves exactly 10, 20 and 25, and at most
            // one of them applies per transition.
            if(state == State.BOARD_PLACEMENT && SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.SHOP)
            {
                if(SingletonMonoBehaviour<ChessDataManager>.Instance.CurrentWave == 10)
                {
                    SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("01_ACH_REACH_3");
                }
                else if(SingletonMonoBehaviour<ChessDataManager>.Instance.CurrentWave == 20)
                {
                    SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("02_ACH_REACH_5");
                }
                else if(SingletonMonoBehaviour<ChessDataManager>.Instance.CurrentWave == 25)
                {
                    SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("43_ACH_REACH_6");
                }
            }
            else if(state == State.INGAME && SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                // Both coroutines run side by side, each waiting one second before inspecting the
                // white pieces.
                StartCoroutine(CO_QueenAchievement());
                StartCoroutine(CO_KingAchievement());
            }
            else if(state == State.RESULT)
            {
                // Entering RESULT from any previous state unlocks this ID, then the checks below
                // run in order.
                SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("03_ACH_WIN");
                // The else-if chain unlocks at most one difficulty achievement per result, the one
                // matching the current difficulty. A difficulty outside these five unlocks none.
                if(DataManager.Instance.Data.CurrentDifficulty == DIFFICULTY.ROOK)
                {
                    SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("30_ACH_ROOK_DIFFICULTY");
                }
                else
                if(DataManager.Instance.Data.CurrentDifficulty == DIFFICULTY.KNIGHT)
                {
                    SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("31_ACH_KNIGHT_DIFFICULTY");
                }
                else
                if(DataManager.Instance.Data.CurrentDifficulty == DIFFICULTY.BISHOP)
                {
                   SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("32_ACH_BISHOP_DIFFICULTY");
                }
                else
                if(DataManager.Instance.Data.CurrentDifficulty == DIFFICULTY.QUEEN)
                {
                   SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("33_ACH_QUEEN_DIFFICULTY");
                }
                else
                if(DataManager.Instance.Data.CurrentDifficulty == DIFFICULTY.KING)
                {
                   SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("34_ACH_KING_DIFFICULTY");
                }

                // Each no-reroll, colour and no-purchase check below is independent, so a run can
                // satisfy several at once.
                if(SingletonMonoBehaviour<StatManager>.Instance.Reroll == 0)
                {
                    SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("28_ACH_NO_REROLL");
                }
                if(DataManager.Instance.Data.NeverWalkOnWhite)
                {
                    SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("49_ACH_NO_WHITE");
                }
                if(DataManager.Instance.Data.NeverWalkOnBlack)
                {
                    SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("48_ACH_NO_BLACK");
                }
                if(SingletonMonoBehaviour<StatManager>.Instance.GambitPurchased == 0)
                {
                    SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("50_ACH_NO_GAMBIT");
                }
                if(SingletonMonoBehaviour<StatManager>.Instance.PiecePurchased == 0)
                {
                    SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("52_ACH_NO_CHESS_PIECE");
                }
                // Must stay the last step: a modified tile returns from Behave itself, which only
                // skips the no-tile unlock because everything above has already run.
                var board = SingletonMonoBehaviour<BoardManager>.Instance.Board;

                int nbLine = board.GetUpperBound(0);
                int nbCol = board.GetUpperBound(1);
                bool allTileBlue = true;
                for (int line = board.GetLowerBound(0); line <= nbLine && allTileBlue; line++)
                {
                    for (int col = board.GetLowerBound(1); col <= nbCol; col++)
                    {
                        // The first modified tile ends the method; a board with no modified tiles
                        // reaches the unlock below.
                        if(board[line, col].IsModified())
                        {
                            return;
                        }
                    }
                }
                SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("51_ACH_NO_TILE");
            }
        }

        /// <summary>
        /// Two stages. First, the unlocked-gambit count must equal the number of entries in
        /// GambitLibrary. Then every gambit in the library must hold a KING-difficulty medal. The
        /// loop breaks on the first gambit without one.
        /// </summary>
        void CheckMedalAchievement()
        {
            // Comparing counts first avoids scanning the library when the counts differ, for
            // example 40 unlocked against 45 in the library.
            if(DataManager.Instance.Data.GambitUnlocked.Count == SingletonMonoBehaviour<GambitLibrary>.Instance.GambitsInfo.Count)
            {
                bool check = true;
                foreach (var gambit in SingletonMonoBehaviour<GambitLibrary>.Instance.GambitsInfo)
                {
                    if(!SingletonMonoBehaviour<GambitMedalManager>.Instance.HasGambitMedal(gambit.ID, DIFFICULTY.KING))
                    {
                        check = false;
                        break;
                    }
                }
                if(check)
                {
                    SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("45_ACH_COMPLETIONIST");
                }
            }
        }

        /// <summary>
        /// One second after play starts, requires at least seven white pieces, all of them QUEEN. A
        /// count of six, or any piece of another type, ends the coroutine without unlocking.
        /// </summary>
        IEnumerator  CO_QueenAchievement()
        {
            yield return new WaitForSeconds(1);
            if(SingletonMonoBehaviour<PieceManager>.Instance.GetWhitePieces().Count < 7)
            {
                yield break;
            }
            // GetWhitePieces is called again here, so the pieces checked are the ones present at
            // this moment, after the count check.
            foreach (var piece in SingletonMonoBehaviour<PieceManager>.Instance.GetWhitePieces())
            {
                if(piece.GetPieceType() != PieceType.QUEEN)
                {
                    yield break;
                }
            }
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("41_ACH_QUEEN");
        }

         /// <summary>
         /// Same logic as the queen check but requires every white piece to be a KING. With seven
         /// or more pieces of a single type, at most one of the two coroutines can unlock.
         /// </summary>
         IEnumerator  CO_KingAchievement()
        {
            yield return new WaitForSeconds(1);
            if(SingletonMonoBehaviour<PieceManager>.Instance.GetWhitePieces().Count < 7)
            {
                yield break;
            }
            foreach (var piece in SingletonMonoBehaviour<PieceManager>.Instance.GetWhitePieces())
            {
                if(piece.GetPieceType() != PieceType.KING)
                {
                    yield break;
                }
            }
            SingletonMonoBehaviour<AchievementManager>.Instance.UnlockAchievement("40_ACH_9_KING");
        }
        #endregion
    }
}
