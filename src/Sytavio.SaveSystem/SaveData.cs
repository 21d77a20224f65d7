/*
 * Holds all persistent player progress and the state of the run in progress in one serializable
 * object, and reads and writes it as JSON in the persistent data folder. BaseData keeps a static
 * instance that every constructor overwrites, so BaseData.Instance returns the most recently
 * created or loaded object; Save.Load also assigns it explicitly. Data is the concrete type, and
 * its type initializer records typeof(Data) in Save.m_SaveType, which Store passes to the
 * serializer. Save.Load must run before Instance is read, otherwise the getter throws. Store
 * writes through a temporary file that Load can recover if the final rename never happened.
 */
using System.Collections.Generic;
using System.Linq;
using Sytavio.CHE;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.SaveSystem
{
    /// <summary>
    /// Root of the save. Public fields are the persisted values, and their initializers are the
    /// values a brand-new save starts with, because Load builds missing or unreadable saves with
    /// new T().
    /// </summary>
    [System.Serializable]
    public class BaseData
    {
        
        

        [Header("SYSTEM")]
        public string Version;
        public bool ClosePromoMobile;
        public bool GoldenTileUsed;
        public bool BlessedTileUsed;
        public bool ProtectiveTileUsed;
        public bool PhantomTileUsed;
        public bool HunterTileUsed;
        
        //WIN LOOSE
        [Header("SAVE")]

        public int LoseCounter;
        public int WinCounter;
        public int MaxStrainReached;
        public int MaxDifficultyReached = -2;
        
        public bool FirstLoad = true;
        public bool Difficulty_Rook_Unlocked;
        public bool Difficulty_Knight_Unlocked;
        public bool Difficulty_Bishop_Unlocked;
        public bool Difficulty_Queen_Unlocked;
        public bool Difficulty_King_Unlocked;

        //GAMBITS
        [Header("GAMBITS")]
        public List<string> GambitUnlocked = new List<string>();
        /// <summary>
        /// Per-run list. StartNewRun clears and replaces it, while GambitUnlocked, GambitMedals and
        /// NewUnlocked are left alone by StartNewRun and carry over between runs.
        /// </summary>
        public List<string> CurrentGambitUnlocked = new List<string>();
        public List<string> NewUnlocked = new List<string>();
        public List<GambitMedalEntry> GambitMedals = new List<GambitMedalEntry>();

        [Header("UNLOCK GAMBITS VALUES")]
        public int Apocalypse_Unlock;
        public int ArtemisUnlock;

        public int AxeUnlock;
        public int BaitUnlock;
        public int BannerUnlock;
        public int BarronUnlock;
        public int BraveKnightUnlock;
        public int BribeUnlock;
        public int BubbleShieldUnlock;
        public int CandleUnlock;
        public int CauldronUnlock;
        public int CowboyHorseUnlock;
        public int DainsleafUnlock;
        public int EmpressUnlock;
        public int ExorcistUnlock;
        public int GloriousEvolution_Unlock;
        public int GoldenClover_Unlock;
        public int GoldenIdol_Unlock;
        public int GoldenStairs_Unlock;
        public int GoldenTreasure_Unlock;
        public int HeroArmor_Unlock;
        public int CommercialGesture_Unlock;
        public int GoldSeeker_Unlock;
        public int HunterTrophy_Unlock;
        public int KingOfWinter_Unlock;
        public int Lich_Unlock;
        public int LuckyCoin_Unlock;
        public int Makibishi_Unlock;
        public int Medal_Unlock;
        public int Minirook_Unlock;
        public int Miracle_Unlock;
        public int Necromancer_Unlock;
        public int OldShield_Unlock;
        public int PegasusUnlock;
        public int Pendant_Unlock;
        public int Pope_Unlock;
        public int Priest_Unlock;
        public int Reincarnation_Unlock;
        public int Seraphin_Unlock;
        public int Shield_Unlock;
        public int ShootingStar_Unlock;
        public int Spy_Unlock;
        public int SteelJaw_Unlock;
        public int Sun_Unlock;
        public int SupplyBox_Unlock;
        public int Trampoline_Unlock;
        public int Valhalla_Unlock;
        public int Violet_Unlock;
        public int WhiteCrown_Unlock;
        public int Monger_Unlock;
        public int WarHorse_Unlock;
        public int CopyCat_Unlock;
        public int ResurrectionStone_Unlock;
        public int Squire_Unlock;
        public int Jokey_Unlock;
        public int CreatureOfTheDepth_Unlock;
        public int Mercenary_Unlock;
        public int Gluttony_Unlock;
        public int ChineseOpening_Unlock;
        public int TheROOOOOK_Unlock;
        public int SavageMat_Unlock;
        public int HyperBullet_Unlock;
        public int Enigma_Unlock;
        public int Beth_Unlock;
        public int GOAT_Unlock;
        public int Nemo_Unlock;
        public int Anna_Unlock;
        public int Dina_Unlock;
        
        [Header("STRAIN")]
        public int CurrentStrain;
        public bool AccessToStrain;
        public int StrainLock_1;
        public int StrainLock_2;
        public int StrainLock_3;
        
        public bool Strain_BigCrumble_Unlocked;
        public bool Strain_RandomPromotion_Unlocked;
        public bool Strain_QueenArmy_Unlocked;
        public bool Strain_HeavyLanding_Unlocked;
        public bool Strain_DifficultStart_Unlocked;
        public bool Strain_Locks_Unlocked;
        public bool Strain_CostlyPromotion_Unlocked;
        public bool Strain_ModificatorArmy_Unlocked;
        public bool Strain_NoHero_Unlocked;
        public bool Strain_TileExhaust_Unlocked;
        
        /// <summary>
        /// Same length, 5, as CurrentGambits and Pat_StrainsExpireGambit. StartNewRun replaces it
        /// with a fresh zeroed int[5].
        /// </summary>
        public int[] StrainsExpireGambit = new int[5];
        
        /// <summary>
        /// Nineteen flags addressed by index. StartNewRun does not touch this array or ActiveBonus,
        /// so their values carry over from one run to the next.
        /// </summary>
        public bool[] ActiveStrains = new bool[19];
        
        public bool[] ActiveBonus = new bool[4];
        public bool Bonus_CoolStart_Unlocked;
        public bool Bonus_PocketMoney_Unlock;
        public bool Bonus_ModifiedTile_Unlock;

        //OCCURENCE 
        [Header(" > Occurrence")]
        public List<OccurenceCount> OccurrenceCounts = new List<OccurenceCount>();

        //TWITCH
        [Header("TWITCH")]
        
        public int ChaosCounter;
        public bool ChaosModeProposed;
        
        [Header("BOSSES")]
        public bool Boss_Computer_Seen;
        public bool Boss_Geisha_Seen;
        public bool Boss_Mask_Seen;
        public bool Boss_Portal_Seen;
        public bool Boss_Clock_Seen;
        public bool Boss_Deer_Seen;
        public bool Boss_Fish_Seen;
        public bool Boss_Final_Seen;
        
        //CURRENT SAVE
        [Header("CURRENT SAVE")]
        [Header(" > Infos")]
        public uint Seed;
        public DIFFICULTY CurrentDifficulty;
        /// <summary>
        /// A new save starts in BOARD_PLACEMENT. StartNewRun does not reset this value.
        /// </summary>
        public State CurrentRunState = State.BOARD_PLACEMENT;
        public bool RunInProgress;
        
        public int Coins;
        public int CurrentWave;
        public int UpgradeCount;
        public int PatCount;
        public uint SeedCurrent;
        public int ShopReroll;
        public int Pat_Money;
        
        [Header(" > Tutorial")]
        public bool TutorialDone_Playtest;
        public bool TutorialStockToBoard_Seen;
        public bool SecondShopDone;
        
        [Header(" > Gameplay")]
        public int CrumbleIndex;
        public int WaitCount;
        public int FlowIndex;
        public int PieceCapturedDuringStage;
        public int RoundCount;
        
        [Header(" > Gambit used to win against a boss")]
        public List<string> GambitUsedToWinABoss = new List<string>();
        
        [Space(5)] public MASK_COLOR BossMaskColor;
        
        #region SHOP

        [Header(" > SHOP")]
        public bool[] ShopItemToBuy = new bool[4];
        public bool[] ShopTokenToBuy = new bool[4];
        public int[] Tokens = new int[4];
        public int[] Gambits = new int[2];
        public int[] GambitsGachapon = new int[3];
        public int[] PieceWheel = new int[3];
        public int[] Pachinko = new int[3];
        public int[] Pieces = new int[2];
        /// <summary>
        /// Both counters start at -1 on a new save, and StartNewRun does not reset them.
        /// </summary>
        public int PachinkoCount = -1;
        public int WheelCount = -1;
        #endregion
        
        
        
        #region DICE PIPS
        public bool NeverWalkOnWhite = true;
        public bool NeverWalkOnBlack = true;
        #endregion
        
        #region Gambit variables
        /// <summary>
        /// Five entries, matching the five slots of CurrentGambits. Elements start at their default
        /// value until assigned elsewhere.
        /// </summary>
        public Boss[] BossOrder = new Boss[5];
        public string[] CurrentGambits = new string[5];

        [Space(5)] public bool LudoGambit_Used;
        public bool DungeonGambit_Used;
        public bool BannerGambit_Used;
        public bool AlchemistUsed;
        public bool KeyOfLife_Used;
        public bool ShootingStar_Used;
        public bool Patience_Used;
        public bool ChickenCounter_Used;
        public bool Proliferation_Used;

        public int BossToothCoin = 0;

        public int DragonEggCounter = 0;
        public Rarity DragonEggRarity;

        public Gambit_Focus Gambit_Focus;

        public bool ChineseOpening_Used = false;

        public PieceType CopyCatPieceType;

        public bool Berzerker_Used = false;

        public bool QueenAnt_Used = false;

        public bool Chronobreak_Used = false;

        public int HourglassCount = 0;
        public int AFKCounter = 0;

        public int BribeCount = 0;

        public bool HiddenQueen_Used = false;

        public int SacrificeCount = 0;

        public int CollectorCount = 0;

        public int EquivalentExchangeGambit = 0;

        public bool Makibishi_Used = false;

        public bool Protector_Used = false;

        public bool Goddess_Used = false;

        public bool Demon_Used = false;

        public int GluttonyValue = 0;

        /// <summary>
        /// Null both on a new save and after StartNewRun, so any reader must handle a missing
        /// array.
        /// </summary>
        [Header(" > Boss")] public int[] ClockPieces = null;

        public bool DiceGambit_Used = false;
        #endregion

        #region RUN VARIABLES

        //ENTITIES
        public Waves[] Waves = new Waves[30];
        /// <summary>
        /// Board arrays have 40 slots, stock arrays 7 and gambit arrays 5. The Pat_ copies use the
        /// same lengths, but StartNewRun reallocates only the non-Pat arrays, so the Pat_ contents
        /// survive it.
        /// </summary>
        public string[] TilesOnBoard = new string[40];
        public string[] PiecesInStock = new string[7];
        public string[] PiecesOnBoard = new string[40];
        public string[] ShopLockedGambit = new string[2];
        public string[] ShopLockedPiece = new string[2];
        public string[] Pat_PiecesInStock = new string[7];
        public string[] Pat_PiecesOnBoard = new string[40];
        public string[] Pat_TilesOnBoard = new string[40];
        public string[] Pat_CurrentGambits = new string[5];
        public int[] Pat_StrainsExpireGambit = new int[5];

        //VARIABLES
        public float[] BuildValues = new float[20];

        /// <summary>
        /// All three slots start at -1, and StartNewRun restores exactly this {-1,-1,-1} value
        /// rather than zeroing the array.
        /// </summary>
        public int[] CauldronPieceCaptured = new int[]{-1,-1,-1};

        [Header(" > STATS")] 
        public int PieceMoved;
        public int PieceCaptured;
        public int TilePlaced;
        public int GambitPurchased;
        public int PiecePurchased;
        public int TokenPurchased;
        public int Reroll;
        
        public int PawnUsage;
        public int RookUsage;
        public int KnightUsage;
        public int BishopUsage;
        public int KingUsage;
        public int QueenUsage;
        
        public int GoldenTileUsage;
        public int ProtectiveTileUsage;
        public int BlessingTileUsage;
        public int TrapTileUsage;
        public int PhantomTileUsage;

        /// <summary>
        /// Starts at PieceType.NONE rather than the enum's default member, and StartNewRun does not
        /// reset it.
        /// </summary>
        public PieceType LastPieceLost = PieceType.NONE;
        public int PieceLost;

        #endregion
        
        #region SINGLETON
        /// <summary>
        /// Shared by the constructor, the Instance property and GetInstance&lt;T&gt;. It is
        /// protected, so derived classes can reach it directly.
        /// </summary>
        protected static BaseData _Instance;
        
        /// <summary>
        /// Runs for every new object, including the one Load builds with new T(). Constructing any
        /// BaseData anywhere therefore replaces the global instance.
        /// </summary>
        public BaseData()
        {
            _Instance = this;
            Version = "0.0.1";
        }

        public static BaseData Instance {
            get
            {
                // Stays in the throwing state until some BaseData has been constructed or
                // assigned, so Save.Load must run first.
                if(_Instance == null)
                    throw new System.Exception("No class inherit from BaseData");
                return _Instance;
            }
            set
            {
                // Load uses this setter to point the singleton at the deserialized or freshly
                // created object.
                _Instance = value;
            }
        }
        
        /// <summary>
        /// Plain downcast. It returns null when no instance exists and throws InvalidCastException
        /// if the instance is not a T.
        /// </summary>
        public static T GetInstance<T>() where T : BaseData
        {
            return (T)_Instance;
        }
        #endregion
        

        /// <summary>
        /// Puts the per-run counters, gambit flags and board, stock and gambit arrays back to their
        /// new-run values, and leaves progress such as WinCounter, unlocks and medals as is. It
        /// writes nothing to disk, so Save.Store is needed to persist the reset.
        /// </summary>
        public void StartNewRun()
        {
            ChaosCounter = 0;
            ShopReroll = 0;
            PieceCapturedDuringStage = 0;
            
            ChaosModeProposed = false;
            
            // Clear also empties the old list object, so any other code still holding that list
            // sees it emptied. The ?. skips the call when the field is null.
            CurrentGambitUnlocked?.Clear();
            CurrentGambitUnlocked = new List<string>();
            
            DragonEggCounter = 0;
            DragonEggRarity = Rarity.COMMON;
            
            Gambit_Focus = Gambit_Focus.UTILITY;
            
            CopyCatPieceType = PieceType.PAWN;
            BossToothCoin = 0;
            CauldronPieceCaptured = new []{-1,-1,-1};
            GluttonyValue = 0;
            HourglassCount = 0;
            AFKCounter = 0;
            BribeCount = 0;
            SacrificeCount = 0;
            CollectorCount = 0;
            EquivalentExchangeGambit = 0;


            LudoGambit_Used = false;
            DungeonGambit_Used = false;
            BannerGambit_Used = false;
            AlchemistUsed = false;
            KeyOfLife_Used = false;
            ShootingStar_Used = false;

            DiceGambit_Used = false;
            HiddenQueen_Used = false;
            Makibishi_Used = false;

            Protector_Used = false;

            Goddess_Used = false;

            Demon_Used = false;
            
            // Each fresh array has the same length as its field initializer, with every element
            // null for strings and 0 for numbers.
            TilesOnBoard = new string[40];
            CurrentGambits = new string[5];
            GambitsGachapon = new int[3];
            PieceWheel = new int[3];
            Pachinko = new int[3];
            
            PiecesInStock = new string[7];
            PiecesOnBoard = new string[40];
            BuildValues = new float[20];
            StrainsExpireGambit = new int[5];

            ClockPieces = null;

            GambitUsedToWinABoss = new List<string>();
            // As with CurrentGambitUnlocked, the old list object is emptied before being replaced.
            OccurrenceCounts?.Clear();
            OccurrenceCounts = new List<OccurenceCount>();
            // Needs StatManager.Instance to exist already. This is the only call here that reaches
            // outside this object.
            StatManager.Instance.ResetData();
        }
    }

    /// <summary>
    /// Concrete save type that Save.Load&lt;Data&gt; is expected to build.
    /// </summary>
    [System.Serializable]
    public class Data : BaseData
    {
        /// <summary>
        /// Runs once, before the first Data object is created or a static member of Data is used.
        /// It is the only place here that sets Save.m_SaveType, which Store needs before
        /// serializing.
        /// </summary>
        static Data()
        {
            Save.m_SaveType = typeof(Data);
        }
    }
    
    
    public static class Save
    {
        #region Constants
        public const string KEYNAME = "SAVE";
        #endregion
        
        #region Public Fields
        public static System.Type m_SaveType;
        #endregion
        
        #region Private Fields
        /// <summary>
        /// Both paths sit in the same folder, so the File.Move in Store and Load is a rename within
        /// that folder.
        /// </summary>
        static string SavePath => Application.persistentDataPath + "/save.json";
        static string TempSavePath => SavePath + ".tmp";
        #endregion
        
        #region Events
        /// <summary>
        /// Raised at the end of every Load, after the whenLoad callback. BaseData.Instance is
        /// already set at that point.
        /// </summary>
        public static event System.Action onLoaded;
        #endregion
        
        #region Private Methods
        /// <summary>
        /// Writes the object as JSON to save.json through save.json.tmp, so an interrupted write
        /// never leaves a half-written save.json.
        /// </summary>
        public static void Store<T>(T data, string keyName = KEYNAME) where T : BaseData
        {
            // Serialization runs outside the try, so its exceptions reach the caller. Only file
            // errors are caught.
            string json = Serializer.Serialize(data, m_SaveType);

            try
            {
                // The full JSON goes to the temp file first. If this write fails, the existing
                // save.json stays untouched.
                System.IO.File.WriteAllText(TempSavePath, json);

                // The two-argument File.Move throws if the target exists, so the old save is
                // deleted first. If the process stops between the delete and the move, only the
                // .tmp remains, and Load promotes it.
                if (System.IO.File.Exists(SavePath))
                    System.IO.File.Delete(SavePath);

                System.IO.File.Move(TempSavePath, SavePath);
            }
            catch (System.Exception e)
            {
                // The error is logged, not rethrown, so the caller cannot tell that nothing was
                // written.
                Debug.LogError("Save failed : " + e);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the deserialized save. A missing or unreadable save is replaced by a new T(),
        /// which is written at once. In every case BaseData.Instance is set before the callbacks
        /// run.
        /// </summary>
        public static T Load<T>(System.Action whenLoad = null) where T : BaseData, new()
        {
            T data;

            // Recovers a Store that stopped after deleting save.json but before renaming the temp
            // file.
            if (!System.IO.File.Exists(SavePath) && System.IO.File.Exists(TempSavePath))
                System.IO.File.Move(TempSavePath, SavePath);

            if (System.IO.File.Exists(SavePath))
            {
                try
                {
                    string json = System.IO.File.ReadAllText(SavePath);
                    data = Serializer.Deserialize<T>(json);
                    
                    BaseData.Instance = data;
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning("Save corrupted. Creating new save. " + e);
                    // The unreadable file is copied to save.json.bak, overwriting any earlier
                    // backup, before the fresh save overwrites save.json. A failed copy is logged
                    // and does not stop the reset.
                    try { System.IO.File.Copy(SavePath, SavePath + ".bak", true); }
                    catch (System.Exception copyError) { Debug.LogError("Save backup failed : " + copyError); }
                    data = new T();
                    BaseData.Instance = data;
                    
                    data.Version = Application.version;
                    Store(data);
                }
            }
            else
            {
                data = new T();
                BaseData.Instance = data;
                
                data.Version = Application.version;
                Store(data);
            }

            // whenLoad runs before the global onLoaded event. Both see the same data this method
            // returns.
            whenLoad?.Invoke();
            onLoaded?.Invoke();

            // When save.json exists alongside a .tmp, the .tmp is left over from an unfinished
            // Store and is discarded here.
            if (System.IO.File.Exists(TempSavePath))
                System.IO.File.Delete(TempSavePath);

            return data;
        }

        /// <summary>
        /// Removes only save.json. The .tmp and .bak files and the in-memory BaseData.Instance stay
        /// as they are.
        /// </summary>
        public static void Delete()
        {
            if (System.IO.File.Exists(SavePath))
                System.IO.File.Delete(SavePath);
        }

        static void DeleteKey()
        {
            if (System.IO.File.Exists(SavePath))
                System.IO.File.Delete(SavePath);
        }
        #endregion
    }
}
