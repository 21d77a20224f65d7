/*
 * Keeps the state of one chess run in one place: coins, the wave counter, the piece limit on the
 * board, shop and tutorial flags, gambit usage flags and dragon egg progress. Behave is the main
 * driver, subscribed in Start to GameManager state changes. It copies saved values from
 * DataManager.Instance.Data when a run starts or loads and again when board placement follows
 * piece selection, resets coins and shop state there, counts surviving white pieces on a win, and
 * fires the skip-shop event after an empty shop visit. Coin changes go through IncreaseCoin and
 * DecreaseCoin, which raise events and drive the CountingText. GetRandomOccurrence derives
 * repeatable random numbers from the run seed, a name, the wave and a per-name counter.
 */
using Sytavio.Core;
using Sytavio.SaveSystem;
using Sytavio.SeededRandom;
using Sytavio.TextHelpers;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// A singleton component whose serialized fields double as the live run state, so the inspector
    /// shows current values while playing.
    /// </summary>
    public class ChessDataManager : SingletonMonoBehaviour<ChessDataManager>
    {
        #region Inspector
        // Variables in inspector in order to balance
        [SerializeField]
        private int[] m_RewardPerGame = new int[] { 5, 5, 6, 6, 10};

        /// <summary>
        /// Starting coins for a stage when there is no bonus and the tutorial is done.
        /// </summary>
        [SerializeField]
        private int m_CoinAtStart;

        /// <summary>
        /// Replaces m_CoinAtStart while DataManager's TutorialDone_Playtest is false, but only when
        /// the bonus is not active.
        /// </summary>
        [SerializeField]
        private int m_CoinAtStartTutorial;

        /// <summary>
        /// Used instead of every other start value when StrainManager.Instance.TemporaryBonus[1] is
        /// set.
        /// </summary>
        [SerializeField]
        private int m_CoinAtStartBonus = 10;

        /// <summary>
        /// Current coin count, read-only from outside; it changes only through IncreaseCoin,
        /// DecreaseCoin, LoadData and the stage setup in Behave.
        /// </summary>
        [SerializeField]
        private int m_Coins;

        [SerializeField]
        private int m_TurnCounter;

        /// <summary>
        /// Set to 0 on entering INGAME from BOARD_PLACEMENT, then counted up on WIN, so it holds
        /// the surviving white pieces of the last won game.
        /// </summary>
        [SerializeField]
        private int m_PiecesLeft;

        [SerializeField]
        private int m_PiecesCaptured;

        /// <summary>
        /// Reset to MaxPieceOnBoardAtStart at stage setup; LoadData adds the saved upgrade count on
        /// top of the start value.
        /// </summary>
        [SerializeField]
        private int m_MaxPieceOnBoard = 3;

        [SerializeField]
        private int m_MaxPieceOnBoardAtStart = 3;

        [SerializeField]
        private int m_MaxPieceOnBoardLimit = 10;

        //=> Text linked to m_Coins
        [SerializeField]
        private CountingText m_CoinText;

        /// <summary>
        /// Zero-based wave index: set to 0 on piece selection, stage setup, LOSE and RESULT, and
        /// incremented once per WIN. GetCurrentWave and GetCurrentGame split it into round and
        /// step.
        /// </summary>
        [SerializeField]
        private int m_CurrentWave;

        /// <summary>
        /// Set true by TurnManager's OnPat through ActivatePat, and cleared on START_RUN, WIN, LOSE
        /// and RESULT.
        /// </summary>
        [SerializeField]
        private bool m_Pat;

        [SerializeField]
        private int m_LastWaveDefault = 25;

        [SerializeField]
        private int m_LastWaveStrain = 30;

        /// <summary>
        /// The inspector value is only a default; ComputeLastWave overwrites it with
        /// m_LastWaveDefault or m_LastWaveStrain on start, load and stage setup.
        /// </summary>
        [SerializeField]
        private int m_LastWave = 15;

        /// <summary>
        /// Two slots, replaced by a fresh array of nulls at stage setup.
        /// </summary>
        [SerializeField]
        string[] m_ShopLockedGambit = new string[2] ;
        [SerializeField]
        string[] m_ShopLockedPiece = new string[2];

        [Header("SHOP")]
        public bool[] ShopItemToBuy = new bool[4];
        public bool[] ShopTokenToBuy = new bool[4];

        /// <summary>
        /// Cleared to null at stage setup and restored from the save by LoadData, so readers must
        /// handle null.
        /// </summary>
        [SerializeField]
        private int[] m_ClockPieces;

        /// <summary>
        /// The three -1 entries are only the initial value; Behave assigns the array from Data, so
        /// both then share the same array object.
        /// </summary>
        public int[] CauldronPieceCaptured = new int[] { -1, -1, -1 };

        [Header("TUTORIAL")]
        [SerializeField]
        private bool m_ShopTutorialDone;

        [SerializeField]
        private bool m_TutorialDonePlaytest;

        [SerializeField]
        private bool m_SecondShopDone;

        [SerializeField]
        private bool m_TutorialPart_1_Done;

        #endregion

        #region Private variables
        /// <summary>
        /// Set by HasBuySomething and consumed when the state returns from SHOP to BOARD_PLACEMENT,
        /// which also clears it for the next shop.
        /// </summary>
        private bool m_HasBuySomething;
        #endregion

        #region Public variables
        /// <summary>
        /// Copied from Data on start, load and stage setup; the WIN, LOSE and RESULT branches zero
        /// Data.FlowIndex but leave this copy untouched.
        /// </summary>
        public int FlowIndex; // FlowIndex is the same integer as the Data FlowIndex but we need it up to date
        [Header("GAMBITS SAVED VALUES")]
        public int AFKCounter;
        public int BribeCount;
        public int CollectorCount;
        public int EquivalentExchangeGambit;
        public int HourglassCount;
        public int SacrificeCount;
        public bool Proliferation_Used;
        public bool ChineseOpening_Used;
        public bool Chronobreak_Used;
        public bool Berzerker_Used;
        public bool QueenAnt_Used;
        public bool Alchemist_Used;
        public bool DungeonGambit_Used;
        public bool LudoGambit_Used;
        public bool ChickenGambit_Used;
        public bool KeyOfLife_Used;
        public bool DiceGambit_Used;
        public bool BannerGambit_Used;
        public bool HiddenQueen_Used;
        public bool Makibishi_Used;
        public bool Protector_Used;
        public bool Goddess_Used;
        public bool Demon_Used;

        [Header("DRAGON EGG GAMBIT")]
        [SerializeField]
        private Rarity m_DragonEggRarity;

        /// <summary>
        /// Counts wins with the dragon egg gambit active; reaching m_EggDragonCountToUpgrade resets
        /// it to 0 and raises the rarity.
        /// </summary>
        [SerializeField]
        private int m_EggDragonCounter;

        [SerializeField]
        private int m_EggDragonCountToUpgrade = 2;

        [Header("OCCURRENCE COUNT")]
        public List<OccurenceCount> OccurrenceCounts = new List<OccurenceCount>();
        #endregion

        #region Events
        /// <summary>
        /// OnSkipShop fires when the shop is left without a purchase; OnCoinIncreased and
        /// OnCoinDecreased fire after every coin change.
        /// </summary>
        public Action OnSkipShop;
        public Action OnBoughtSomething;
        public Action<TokenType> OnTokenBuy;
        public Action OnReroll;
        public Action OnIncreasePieceLimit;
        public Action OnMaxUpgrade;
        public Action OnCoinIncreased;
        public Action OnCoinDecreased;
        public Action OnPickGachaponGambit;
        public Action OnPickWheelPiece;
        public Action<Rarity> OnUpdateDragonEgg;
        public Action OnUpdateDragonEggText;
        public Action OnGetLegendaryInGachapon;
        #endregion

        #region Properties

        public int TurnCounter
        {
            get { return m_TurnCounter; }
            set { m_TurnCounter = value; }
        }

        public int PiecesLeft
        {
            get { return m_PiecesLeft; }
            set { m_PiecesLeft = value; }
        }

        public int PiecesCaptured
        {
            get { return m_PiecesCaptured; }
            set { m_PiecesCaptured = value; }
        }

        public int Coins
        {
            get { return m_Coins; }
        }

        public int MaxPieceOnBoard
        {
            get { return m_MaxPieceOnBoard; }
            set { m_MaxPieceOnBoard = value; }
        }

        public int CurrentWave
        {
            get { return m_CurrentWave; }
            set { m_CurrentWave = value; }
        }

        public int MaxPieceOnBoardAtStart
        {
            get { return m_MaxPieceOnBoardAtStart; }
        }

        public int MaxPieceOnBoardLimit
        {
            get { return m_MaxPieceOnBoardLimit; }
            set { m_MaxPieceOnBoardLimit = value; }
        }

        /// <summary>
        /// True on every fifth wave counting from zero: waves 4, 9 and 14 give 5, 10 and 15, which
        /// divide by 5. The CurrentWave &gt; 0 test only rules out negative values such as -1.
        /// </summary>
        public bool IsBossLevel
        {
            get{ return CurrentWave > 0 && (CurrentWave + 1) % 5 == 0;}
        }

        public bool Pat
        {
            get { return m_Pat; }
            set { m_Pat = value; }
        }

        public int LastWave
        {
            get { return m_LastWave; }
            set { m_LastWave = value; }
        }

        public int[] RewardPerGame
        {
            get { return m_RewardPerGame; }
            set { m_RewardPerGame = value; }
        }

        //Pour le save
        public string[] ShopLockedGambit
        {
            get { return m_ShopLockedGambit; }
            set { m_ShopLockedGambit = value; }
        }

        public string[] ShopLockedPiece
        {
            get { return m_ShopLockedPiece; }
            set { m_ShopLockedPiece = value; }
        }

        //Pour le save
        public int[] ClockPieces
        {
            get { return m_ClockPieces; }
            set { m_ClockPieces = value; }
        }

        public bool ShopTutorialDone
        {
            get { return m_ShopTutorialDone; }
            set { m_ShopTutorialDone = value; }
        }

        public bool TutorialDonePlaytest
        {
            get { return m_TutorialDonePlaytest; }
            set { m_TutorialDonePlaytest = value; }
        }

        public bool TutorialPart1Done
        {
            get { return m_TutorialPart_1_Done; }
            set { m_TutorialPart_1_Done = value; }
        }

        public Rarity DragonEggRarity
        {
            get { return m_DragonEggRarity; }
            set { m_DragonEggRarity = value; }
        }

        public int EggDragonCounter
        {
            get { return m_EggDragonCounter; }
            set { m_EggDragonCounter = value; }
        }

        public bool SecondShopDone
        {
            get { return m_SecondShopDone; }
            set { m_SecondShopDone = value; }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Marks the current shop visit as having a purchase so Behave does not raise OnSkipShop
        /// when it ends.
        /// </summary>
        public void HasBuySomething()
        {
            m_HasBuySomething = true;
            OnBoughtSomething?.Invoke();
        }

        /// <summary>
        /// Needs GameManager and TurnManager instances to exist by the time Start runs.
        /// </summary>
        private void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
            TurnManager.Instance.OnPat += ActivatePat;
        }

        /// <summary>
        /// The checks skip unsubscribing when a manager has already been destroyed, for example
        /// during scene teardown.
        /// </summary>
        private void OnDestroy()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
            if (TurnManager.Instance)
            {
                TurnManager.Instance.OnPat -= ActivatePat;
            }
        }

        /// <summary>
        /// Reacts to each game state change. Only the START_RUN reset of Pat runs regardless of
        /// where the state came from.
        /// </summary>
        private void Behave(State state)
        {
            if(state == State.START_RUN)
            {
                Pat = false;
            }

            // Coming back from PAUSE or RUN_INFO skips everything, so closing those screens
            // neither reloads nor resets the run.
            if (GameManager.Instance.PreviousState == State.PAUSE)
            {
                return;
            }
            if(GameManager.Instance.PreviousState == State.RUN_INFO)
            {
                return;
            }

            // Start Run
            if (state == State.START_RUN || state == State.LOAD_RUN)
            {
				// All four tutorial flags take the same saved TutorialDone_Playtest value.
				TutorialDonePlaytest = DataManager.Instance.Data.TutorialDone_Playtest;
                TutorialPart1Done = DataManager.Instance.Data.TutorialDone_Playtest;
                ShopTutorialDone = DataManager.Instance.Data.TutorialDone_Playtest;
                SecondShopDone = DataManager.Instance.Data.TutorialDone_Playtest;

                TurnCounter = DataManager.Instance.Data.RoundCount;
                CollectorCount = DataManager.Instance.Data.CollectorCount;
                CauldronPieceCaptured = DataManager.Instance.Data.CauldronPieceCaptured;
                EquivalentExchangeGambit = DataManager.Instance.Data.EquivalentExchangeGambit;
                HourglassCount = DataManager.Instance.Data.HourglassCount;
                SacrificeCount = DataManager.Instance.Data.SacrificeCount;
                Proliferation_Used = DataManager.Instance.Data.Proliferation_Used;
                ChineseOpening_Used = DataManager.Instance.Data.ChineseOpening_Used;
                Chronobreak_Used = DataManager.Instance.Data.Chronobreak_Used;
                Berzerker_Used = DataManager.Instance.Data.Berzerker_Used;
                QueenAnt_Used = DataManager.Instance.Data.QueenAnt_Used;
                Alchemist_Used = DataManager.Instance.Data.AlchemistUsed;
                DungeonGambit_Used = DataManager.Instance.Data.DungeonGambit_Used;
                LudoGambit_Used = DataManager.Instance.Data.LudoGambit_Used;
                ChickenGambit_Used = DataManager.Instance.Data.ChickenCounter_Used;
                KeyOfLife_Used = DataManager.Instance.Data.KeyOfLife_Used;
                DiceGambit_Used = DataManager.Instance.Data.DiceGambit_Used;
                BannerGambit_Used = DataManager.Instance.Data.BannerGambit_Used;
                HiddenQueen_Used = DataManager.Instance.Data.HiddenQueen_Used;
                Makibishi_Used = DataManager.Instance.Data.Makibishi_Used;
                Protector_Used = DataManager.Instance.Data.Protector_Used;
                Goddess_Used = DataManager.Instance.Data.Goddess_Used;
                Demon_Used = DataManager.Instance.Data.Demon_Used;
                DragonEggRarity = DataManager.Instance.Data.DragonEggRarity;
                EggDragonCounter = DataManager.Instance.Data.DragonEggCounter;
                BribeCount = DataManager.Instance.Data.BribeCount;
                OccurrenceCounts = DataManager.Instance.Data.OccurrenceCounts;
                FlowIndex = DataManager.Instance.Data.FlowIndex;
                PiecesCaptured = DataManager.Instance.Data.PieceCapturedDuringStage;

				ComputeLastWave();
            }
            else if (state == State.PIECE_SELECTION)
            {
                m_CurrentWave = 0;
            }
            else if (state == State.BOARD_PLACEMENT && GameManager.Instance.PreviousState == State.PIECE_SELECTION)
            {
                SecondShopDone = DataManager.Instance.Data.SecondShopDone;

                ShopTokenToBuy = new bool[4] { false, false, false, false };
                ShopItemToBuy = new bool[4] { false, false, false, false };

                m_ShopLockedGambit = new string[2];
                m_ShopLockedPiece = new string[2];

                m_ClockPieces = null;

                m_CurrentWave = 0;

                // Si on a un artefact qui permet de commencer avec des sous s'il n'y a pas de gambit
                // oO Bonus
                if (StrainManager.Instance.TemporaryBonus[1])
                {
                    m_Coins = m_CoinAtStartBonus;

                }
                // :D Normal
                else
                {
                    m_Coins = m_CoinAtStart;

					// :) Si on est en tutoriel
					if (!DataManager.Instance.Data.TutorialDone_Playtest)
                    {
                        m_Coins = m_CoinAtStartTutorial;
                    }  
                }

                m_MaxPieceOnBoard = MaxPieceOnBoardAtStart;

                // Sets the text at once, without counting up, so the new stage does not animate
                // from the previous total.
                m_CoinText.SetValue(Coins);

                // Same reload from Data as the START_RUN and LOAD_RUN branch.
                TurnCounter = DataManager.Instance.Data.RoundCount;
                CollectorCount = DataManager.Instance.Data.CollectorCount;
                CauldronPieceCaptured = DataManager.Instance.Data.CauldronPieceCaptured;
                EquivalentExchangeGambit = DataManager.Instance.Data.EquivalentExchangeGambit;
                HourglassCount = DataManager.Instance.Data.HourglassCount;
                SacrificeCount = DataManager.Instance.Data.SacrificeCount;
                Proliferation_Used = DataManager.Instance.Data.Proliferation_Used;
                ChineseOpening_Used = DataManager.Instance.Data.ChineseOpening_Used;
                Chronobreak_Used = DataManager.Instance.Data.Chronobreak_Used;
                Berzerker_Used = DataManager.Instance.Data.Berzerker_Used;
                QueenAnt_Used = DataManager.Instance.Data.QueenAnt_Used;
                Alchemist_Used = DataManager.Instance.Data.AlchemistUsed;
                DungeonGambit_Used = DataManager.Instance.Data.DungeonGambit_Used;
                LudoGambit_Used = DataManager.Instance.Data.LudoGambit_Used;
                ChickenGambit_Used = DataManager.Instance.Data.ChickenCounter_Used;
                KeyOfLife_Used = DataManager.Instance.Data.KeyOfLife_Used;
                DiceGambit_Used = DataManager.Instance.Data.DiceGambit_Used;
                BannerGambit_Used = DataManager.Instance.Data.BannerGambit_Used;
                HiddenQueen_Used = DataManager.Instance.Data.HiddenQueen_Used;
                Makibishi_Used = DataManager.Instance.Data.Makibishi_Used;
                Protector_Used = DataManager.Instance.Data.Protector_Used;
                Goddess_Used = DataManager.Instance.Data.Goddess_Used;
                Demon_Used = DataManager.Instance.Data.Demon_Used;
                DragonEggRarity = DataManager.Instance.Data.DragonEggRarity;
                EggDragonCounter = DataManager.Instance.Data.DragonEggCounter;
                BribeCount = DataManager.Instance.Data.BribeCount;
                OccurrenceCounts = DataManager.Instance.Data.OccurrenceCounts;
                FlowIndex = DataManager.Instance.Data.FlowIndex;
                PiecesCaptured = DataManager.Instance.Data.PieceCapturedDuringStage;

				ComputeLastWave();

                // Save
                SaveSystem.Save.Store<Data>(DataManager.Instance.Data, "SAVE");
            }
            else if (state == State.INGAME && GameManager.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                // Clearing both counters on entering play lets the WIN branch count PiecesLeft
                // from zero.
                PiecesCaptured = 0;
                PiecesLeft = 0;
            }
            else if (state == State.WIN)
            {
                // WIN increments the wave before anything reads it, so a first win takes
                // m_CurrentWave from 0 to 1.
                DataManager.Instance.Data.FlowIndex = 0;

                Pat = false;

                m_CurrentWave++;

                // Count Only the live pieces

                foreach (BasePieceBehaviour item in FindObjectsOfType<BasePieceBehaviour>())
                {
                    if (item.PieceColor == PieceColor.WHITE && item.InStock == false)
                    {
                        PiecesLeft++;
                    }
                }

                // The egg advances only on wins while GambitManager reports the dragon egg gambit.
                if (SingletonMonoBehaviour<GambitManager>.Instance.DragonEggGambit)
                {
                    ComputeDragonEggRarity();
                }
			}
            else if (state == State.LOSE || state == State.RESULT)
            {
                DataManager.Instance.Data.FlowIndex = 0;

                Pat = false;

                CurrentWave = 0;
            }
            else if(state == State.BOARD_PLACEMENT && GameManager.Instance.PreviousState == State.SHOP)
            {
                if (!m_HasBuySomething)
                {
                  OnSkipShop?.Invoke();
                }
                m_HasBuySomething = false;
            }
        }

        /// <summary>
        /// Strain slot 18 selects the longer run length; the same slot adds one round to the total
        /// shown by GetCurrentWave.
        /// </summary>
        private void ComputeLastWave()
        {
            if (StrainManager.Instance.TemporaryStrain[18])
            {
                m_LastWave = m_LastWaveStrain;
            }
            else
            {
                m_LastWave = m_LastWaveDefault;
            }
        }

        private void ActivatePat()
        {
            Pat = true;
        }

        /// <summary>
        /// Changes only the stored value; the display catches up through IncreaseTextCoin.
        /// </summary>
        public void IncreaseCoin(int value)
        {
            m_Coins += value;
            OnCoinIncreased?.Invoke();
        }

        /// <summary>
        /// Moves the display one coin toward m_Coins per call, for example from 3 to 4 when coins
        /// are 6. When the text is at or above the coin count, or setCorrectValue is true, it jumps
        /// straight to m_Coins.
        /// </summary>
        public void IncreaseTextCoin(bool setCorrectValue = false)
        {
            if (setCorrectValue)
            {
                m_CoinText.SetValue(m_Coins);
            }
            else
            {
                int lText = (int)m_CoinText.Value;
                int lCoin = m_Coins;

                if (lText < lCoin)
                {
                    m_CoinText.SetValue(lText + 1);
                }
                else
                {
                    m_CoinText.SetValue(m_Coins);
                }
            }
        }

        /// <summary>
        /// Clamps at zero: with 4 coins and a cost of 7 the result is 0. The text counts down over
        /// 0.4 seconds from the old value before m_Coins is overwritten.
        /// </summary>
        public void DecreaseCoin(int value)
        {
            int lToCoinsValue = Mathf.Max(0,Coins - value);
            m_CoinText.CountFromTo(Coins, lToCoinsValue, 0.4f);
            m_Coins = lToCoinsValue;
            OnCoinDecreased?.Invoke();
        }

        /// <summary>
        /// Integer division gives the one-based round. With StepPerRound 5, wave 7 gives 7 / 5 + 1
        /// = 2, and the total becomes RoundPerRun + 1 under strain 18.
        /// </summary>
        public string GetCurrentWave()
        {
            int lIndex = 0;

            if( StrainManager.Instance.TemporaryStrain[18])
            {
                lIndex = 1;
            }

            return (m_CurrentWave / Library.Instance.StepPerRound + 1) + "/" + (Library.Instance.RoundPerRun + lIndex);
        }

        /// <summary>
        /// The one-based step within the round. With StepPerRound 5, wave 7 gives 7 % 5 + 1 = 3,
        /// shown as "3/5".
        /// </summary>
        public string GetCurrentGame()
        {
            return (m_CurrentWave % Library.Instance.StepPerRound + 1) + "/" + Library.Instance.StepPerRound;
        }

        /// <summary>
        /// Restores coins, wave and clock pieces from the save. The board limit is rebuilt from the
        /// start value, so a start of 3 with UpgradeCount 2 gives 5.
        /// </summary>
        public void LoadData()
        {
            Data lData = DataManager.Instance.Data;

            m_Coins = lData.Coins;

            m_CoinText.SetValue(m_Coins);

            m_MaxPieceOnBoard = m_MaxPieceOnBoardAtStart + lData.UpgradeCount;

            m_CurrentWave = lData.CurrentWave;

            m_ClockPieces = lData.ClockPieces;
        }

        /// <summary>
        /// Each call counts one win. With the threshold at 2, every second call upgrades the rarity
        /// COMMON, RARE, EPIC, LEGENDARY and then back to COMMON. OnUpdateDragonEgg fires only on
        /// those calls, while OnUpdateDragonEggText fires on every call.
        /// </summary>
        private void ComputeDragonEggRarity()
        {
            EggDragonCounter += 1;

            if (EggDragonCounter >= m_EggDragonCountToUpgrade)
            {
                EggDragonCounter = 0;

                if (DragonEggRarity == Rarity.COMMON)
                {
                    DragonEggRarity = Rarity.RARE;
                }
                else if (DragonEggRarity == Rarity.RARE)
                {
                    DragonEggRarity = Rarity.EPIC;
                }
                else if (DragonEggRarity == Rarity.EPIC)
                {
                    DragonEggRarity = Rarity.LEGENDARY;
                }
                else if (DragonEggRarity == Rarity.LEGENDARY)
                {
                    DragonEggRarity = Rarity.COMMON;
                }

                // Activate event only when upgrade
                OnUpdateDragonEgg?.Invoke(DragonEggRarity);
            }

            // Always increment text
            OnUpdateDragonEggText?.Invoke();
        }
        #endregion

        #region Occurrence
        /// <summary>
        /// Hashes the run seed, the name, the saved wave and a per-name counter into a fresh
        /// LehmerRandom. Because GetAndIncrement moves the counter, repeated calls with one name
        /// give a new but repeatable sequence. Only fixedWave 0 changes the result, pinning the
        /// wave to 0 so it does not depend on progress; any other value is ignored.
        /// </summary>
        public int GetRandomOccurrence(string OccurrenceName, int min, int max, int fixedWave = -1)
        {
            string lOccurrenceName = OccurrenceName;
            int lOccurrence = SingletonMonoBehaviour<OccurrenceManager>.Instance.GetAndIncrement(lOccurrenceName);
            int lCurrentWave = DataManager.Instance.Data.CurrentWave;

            if (fixedWave == 0)
            {
                lCurrentWave = 0;
            }

            LehmerRandom lehmer = new LehmerRandom(SeedUtils.Hash(DataManager.Instance.Data.Seed, lOccurrenceName, lCurrentWave, lOccurrence * 2654435761));
            return lehmer.Range(min, max);
        }

        /// <summary>
        /// Float version of the same scheme, with no fixedWave option. The counter is converted to
        /// float before hashing, so it does not give the same seed as the int version for the same
        /// name and count.
        /// </summary>
        public float GetRandomOccurrence(string OccurrenceName, float min, float max)
        {
            string lOccurrenceName = OccurrenceName;
            float lOccurrence = SingletonMonoBehaviour<OccurrenceManager>.Instance.GetAndIncrement(lOccurrenceName);

            LehmerRandom lehmer = new LehmerRandom(SeedUtils.Hash(DataManager.Instance.Data.Seed, lOccurrenceName, DataManager.Instance.Data.CurrentWave, lOccurrence * 2654435761f));
            return lehmer.Range(min, max);
        }
        #endregion
    }
}
