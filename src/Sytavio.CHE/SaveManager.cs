/*
 * Captures the running chess game into the one BaseData instance held by DataManager and writes it
 * with Save.Store under the "SAVE" key. Several things start a save: entering board placement from
 * a good state, each player turn after a short coroutine delay, a pat, and public calls from shop,
 * reroll and setup code. Each save reads live values from many singleton managers and turns the
 * 5x8 board and the seven stock slots into compact strings. Every helper writes into that same
 * BaseData object, some through a local alias and some through DataManager.Instance.Data. A pat
 * either ends the run at its third occurrence or rolls board, stock, gambits and coins back to the
 * Pat_ snapshot. EraseRunData resets the run fields to empty arrays of the sizes the save helpers
 * index.
 */
using System;
using System.Collections;
using Sytavio.Core;
using Sytavio.SaveSystem;
using UnityEngine;

namespace Sytavio.CHE
{
    public class SaveManager : SingletonMonoBehaviour<SaveManager>
    {
        /// <summary>
        /// Read only by SaveGambitValues, where it gates an early copy of the
        /// EquivalentExchangeGambit value.
        /// </summary>
        public bool EquivalentExchangeActivated;
        /// <summary>
        /// Subscriptions are made here rather than in Awake, so GameManager and TurnManager
        /// instances must already exist when Start runs; OnDestroy removes the same three handlers.
        /// </summary>
        private void Start()
        {
            GameManager.Instance.onStateChanged += SaveData;
            TurnManager.Instance.OnPlayerTurn += HandlePlayerTurn;
            TurnManager.Instance.OnPat += HandlePat;
        }

        /// <summary>
        /// Each manager is checked with Unity's object truthiness first, because either may already
        /// be destroyed during scene teardown, and unsubscribing through a destroyed instance would
        /// fail.
        /// </summary>
        private void OnDestroy()
        {
            if (Core.GameManager.Instance)
                Core.GameManager.Instance.onStateChanged -= SaveData;
            if (TurnManager.Instance)
            {
                TurnManager.Instance.OnPat -= HandlePat;
                TurnManager.Instance.OnPlayerTurn -= HandlePlayerTurn;
            }
        }

        /// <summary>
        /// A pat records one more pat, then either ends the run or rewinds it to board placement
        /// and saves with the Pat_ snapshot applied.
        /// </summary>
        private void HandlePat()
        {
            // Cancels any delayed save still pending on this component, such as the 0.5 s one
            // queued by HandlePlayerTurn. Without this, that save would run after the pat save and
            // store the INGAME state and board over it.
            StopAllCoroutines();
            
            PatManager.Instance.IncrementCounter();
            // The counter is incremented before this check, so the third pat (counter going from 2
            // to 3) ends the run: RunInProgress is cleared and stored directly, and none of the
            // run state is captured.
            if (PatManager.Instance.PatCounter >= 3)
            {
                DataManager.Instance.Data.RunInProgress = false;
                Save.Store(DataManager.Instance.Data, "SAVE");
                return;
            }

            // For the first and second pats, the run is set back to board placement before the
            // save below.
            DataManager.Instance.Data.CurrentRunState = State.BOARD_PLACEMENT;
            // Strips the falling ":F" or shaking ":C" marker that AnalyseGrid appends, so a tile
            // such as "G:C:U" becomes "G:U". Only the first matching marker is removed, which
            // matches AnalyseGrid writing at most one of the two. The ":U" power-used marker is
            // kept.
            for (int i = 0; i < DataManager.Instance.Data.TilesOnBoard.Length; i++)
            {
                var tile = DataManager.Instance.Data.TilesOnBoard[i];
                if (string.IsNullOrEmpty(tile)) continue;
                if (tile.Contains(":C"))
                {
                    DataManager.Instance.Data.TilesOnBoard[i] = tile.Replace(":C", "");
                }
                else if (tile.Contains(":F"))
                {
                    DataManager.Instance.Data.TilesOnBoard[i] = tile.Replace(":F", "");
                }
            }

            // byPathState is false, so the WIN/LOSE guard in SaveProgression applies. pat is true,
            // so PatSave overwrites the freshly captured board, stock, tiles, gambits, coins and
            // strain counters with the Pat_ values.
            SaveProgression(false, true);
        }

        /// <summary>
        /// Public entry for the shop: it marks the run as being in the shop and saves at once.
        /// byPathState is true, so a WIN or LOSE current state does not block it.
        /// </summary>
        public void HandleShopSave()
        {
            DataManager.Instance.Data.CurrentRunState = State.SHOP;
            SaveProgression(true);
        }

        /// <summary>
        /// Runs on each player turn. The run state is set immediately, but the capture waits 0.5 s
        /// in a coroutine, so board changes made in that window are included; HandlePat can cancel
        /// it.
        /// </summary>
        private void HandlePlayerTurn()
        {
            DataManager.Instance.Data.CurrentRunState = State.INGAME;
            StartCoroutine(CO_SaveProgression(0.5f));
        }

        /// <summary>
        /// Handler for every GameManager state change. It only saves when entering BOARD_PLACEMENT
        /// from SHOP, PIECE_SELECTION or INGAME. Example: INGAME to BOARD_PLACEMENT on wave 0 waits
        /// 0.2 + 0.5 = 0.7 s; on a later wave it waits 0.2 s.
        /// </summary>
        void SaveData(State state)
        {
            bool goodPreviousState = GameManager.Instance.PreviousState == State.SHOP ||
                                     GameManager.Instance.PreviousState == State.PIECE_SELECTION ||
                                     GameManager.Instance.PreviousState == State.INGAME;

            var delay = 0f;
            if (ChessDataManager.Instance.CurrentWave == 0) // DK_SPECIFIC
                delay = 0.5f;

            // Uses the non-short-circuit &; both operands are plain bools, so the result is the
            // same as with &&.
            if (state == State.BOARD_PLACEMENT & goodPreviousState)
            {
                DataManager.Instance.Data.CurrentRunState = State.BOARD_PLACEMENT;
                StartCoroutine(CO_SaveProgression(0.2f + delay));
            }
        }

        /// <summary>
        /// Delayed save used by turn and state handlers. It always passes byPathState true, so it
        /// skips the WIN/LOSE guard, and pat stays false.
        /// </summary>
        private IEnumerator CO_SaveProgression(float delay)
        {
            yield return new WaitForSeconds(delay);
            SaveProgression(true);
        }

        /// <summary>
        /// Main full save. byPathState true bypasses the WIN/LOSE early return; pat true applies
        /// the Pat_ rollback just before storing. It reads many singletons (ChessDataManager,
        /// PatManager, CrumbleManager, WaitManager, BuildBalanceManager, StrainManager,
        /// GambitManager, StockManager, BoardManager, StatManager), and all of them must exist.
        /// </summary>
        public void SaveProgression(bool byPathState = false, bool pat = false)
        {
            if (!byPathState)
            {
                if (GameManager.Instance.CurrentState == State.WIN ||
                    GameManager.Instance.CurrentState == State.LOSE)
                    return;
            }
            

            UnityEngine.Debug.Log("== SAVE ==");
            
            BaseData dataToSave = DataManager.Instance.Data;

            // Before the playtest tutorial is done, the data is reset in memory to a fixed starter
            // layout and the method returns without calling Save.Store. The starter layout is one
            // thunder_name gambit, empty stock and tiles, white pawns at board indices 26, 33 and
            // 35, and 3 coins.
            if (!ChessDataManager.Instance.TutorialDonePlaytest)
            {
                //Fresh Data
                dataToSave.CurrentGambits = new[] { "thunder_name", "", "", "", "" };
                dataToSave.PiecesInStock = new string[7];
                dataToSave.TilesOnBoard = new string[40];
                dataToSave.PiecesOnBoard = new string[40];
                dataToSave.PiecesOnBoard[26] = "P_W";
                dataToSave.PiecesOnBoard[33] = "P_W";
                dataToSave.PiecesOnBoard[35] = "P_W";
                dataToSave.Coins = 3;
                // The Pat_ fields are given the very same array instances as the live fields, not
                // copies, so a later in-place change to one array shows through both names until
                // one field is reassigned.
                dataToSave.Pat_CurrentGambits = dataToSave.CurrentGambits;
                dataToSave.Pat_PiecesInStock = dataToSave.PiecesInStock;
                dataToSave.Pat_PiecesOnBoard = dataToSave.PiecesOnBoard;
                dataToSave.Pat_TilesOnBoard = dataToSave.TilesOnBoard;
                dataToSave.Pat_Money = dataToSave.Coins;
                dataToSave.Pat_StrainsExpireGambit = dataToSave.StrainsExpireGambit;
                return;
            }

            // Past the tutorial guard, the stored data is marked as tutorial-done and as a run in
            // progress.
            dataToSave.TutorialDone_Playtest = true;

            dataToSave.RunInProgress = true;
            dataToSave.Coins = ChessDataManager.Instance.Coins;
            dataToSave.CurrentWave = ChessDataManager.Instance.CurrentWave; //DK_SPECIFIC
            dataToSave.PatCount = PatManager.Instance.PatCounter;

            dataToSave.ClockPieces = ChessDataManager.Instance.ClockPieces; //DK_SPECIFIC
            dataToSave.CrumbleIndex = CrumbleManager.Instance.TurnCounter; //DK_SPECIFIC
            dataToSave.WaitCount = WaitManager.Instance.CurrentWait; //DK_SPECIFIC
            
            var i = 0;
            
            // Copies build values by position in the order the keys are enumerated; keys
            // themselves are not stored. The BuildValues array must already have at least as many
            // slots as there are keys (EraseRunData sizes it to 20).
            foreach (var t in BuildBalanceManager.Instance.BuildValues.Keys)
            {
                DataManager.Instance.Data.BuildValues[i] = BuildBalanceManager.Instance.BuildValues[t];
                i++;
            }

            dataToSave.PieceCapturedDuringStage = ChessDataManager.Instance.PiecesCaptured;
            
            
            // Order matters only at the end: all these helpers fill the live fields first, and the
            // optional PatSave below replaces some of them afterwards.
            SaveGambitValues(dataToSave);
            RegisterCurrentGambits(dataToSave);
            RegisterPieceInStock(dataToSave);
            RegisterUpgradeCount(dataToSave);
            RegisterStrain(dataToSave);
            RegisterBonus(dataToSave);

            // Board tiles and pieces are captured unless this is wave 0 during board placement. In
            // that one case the PiecesOnBoard and TilesOnBoard already in the data are stored
            // unchanged, such as the layout RegisterFirstPiece writes.
            if (DataManager.Instance.Data.CurrentWave != 0 ||
                DataManager.Instance.Data.CurrentRunState != State.BOARD_PLACEMENT)
            {
                AnalyseGrid(dataToSave);
                RegisterPieceOnBoard();
            }

            dataToSave.FlowIndex = ChessDataManager.Instance.FlowIndex; //DK_SPECIFIC
            dataToSave.ShopLockedGambit = ChessDataManager.Instance.ShopLockedGambit;
            dataToSave.ShopLockedPiece = ChessDataManager.Instance.ShopLockedPiece;

            // Only the six fields PatSave touches are rolled back; wave, pat count, gambit flags
            // and the other captured values keep their current values.
            if (pat)
                PatSave(dataToSave);
            
            // StatManager stores its own data first, then the run data is written under "SAVE".
            StatManager.Instance.Store();
            Save.Store(dataToSave, "SAVE");
        }

        /// <summary>
        /// Points the live board, stock, tile, gambit, coin and strain-expiry fields at the Pat_
        /// snapshot. The arrays are assigned by reference, so afterwards each live field and its
        /// Pat_ field share one array.
        /// </summary>
        private void PatSave(BaseData data)
        {
            data.PiecesOnBoard = data.Pat_PiecesOnBoard;
            data.PiecesInStock = data.Pat_PiecesInStock;
            data.TilesOnBoard = data.Pat_TilesOnBoard;
            data.CurrentGambits = data.Pat_CurrentGambits;
            data.Coins = data.Pat_Money;
            data.StrainsExpireGambit = data.Pat_StrainsExpireGambit;
        }
        
        /// <summary>
        /// Copies gambit counters and one-shot "used" flags from ChessDataManager into the save.
        /// The property names on each side do not always match (AlchemistUsed from Alchemist_Used,
        /// ChickenCounter_Used from ChickenGambit_Used, DragonEggCounter from EggDragonCounter).
        /// </summary>
        private void SaveGambitValues(BaseData data)
        {
            if (EquivalentExchangeActivated)
                data.EquivalentExchangeGambit = ChessDataManager.Instance.EquivalentExchangeGambit;
            

            data.CollectorCount = ChessDataManager.Instance.CollectorCount;
            data.CauldronPieceCaptured = ChessDataManager.Instance.CauldronPieceCaptured;
            data.EquivalentExchangeGambit = ChessDataManager.Instance.EquivalentExchangeGambit;
            data.HourglassCount = ChessDataManager.Instance.HourglassCount;
            data.SacrificeCount = ChessDataManager.Instance.SacrificeCount;
            data.Proliferation_Used = ChessDataManager.Instance.Proliferation_Used;
            data.ChineseOpening_Used = ChessDataManager.Instance.ChineseOpening_Used;
            data.Chronobreak_Used = ChessDataManager.Instance.Chronobreak_Used;
            data.Berzerker_Used = ChessDataManager.Instance.Berzerker_Used;
            data.QueenAnt_Used = ChessDataManager.Instance.QueenAnt_Used;
            data.AlchemistUsed = ChessDataManager.Instance.Alchemist_Used;
            data.DungeonGambit_Used = ChessDataManager.Instance.DungeonGambit_Used;
            data.LudoGambit_Used = ChessDataManager.Instance.LudoGambit_Used;
            data.ChickenCounter_Used = ChessDataManager.Instance.ChickenGambit_Used;
            data.KeyOfLife_Used = ChessDataManager.Instance.KeyOfLife_Used;
            data.DiceGambit_Used = ChessDataManager.Instance.DiceGambit_Used;
            data.BannerGambit_Used = ChessDataManager.Instance.BannerGambit_Used;
            data.HiddenQueen_Used = ChessDataManager.Instance.HiddenQueen_Used;
            data.Makibishi_Used = ChessDataManager.Instance.Makibishi_Used;
            data.Protector_Used = ChessDataManager.Instance.Protector_Used;
            data.Goddess_Used = ChessDataManager.Instance.Goddess_Used;
            data.BribeCount = ChessDataManager.Instance.BribeCount;

            // Dragon egg progress is kept only while the dragon egg gambit is held; otherwise it
            // is reset to 0 and COMMON, so a dropped egg does not carry over.
            if (GambitManager.Instance.DragonEggGambit)
            {
                data.DragonEggCounter = ChessDataManager.Instance.EggDragonCounter;
                data.DragonEggRarity = ChessDataManager.Instance.DragonEggRarity;
            }
            else
            {
                data.DragonEggCounter = 0;
                data.DragonEggRarity = Rarity.COMMON;
            }
        }

        /// <summary>
        /// Writes activated strain values into slots 0..n-1 of the existing ActiveStrains array, in
        /// key enumeration order. The array is not resized, so it must already have at least n
        /// slots, and slots past n keep their earlier values.
        /// </summary>
        private void RegisterStrain(BaseData data)
        {
            var i = 0;
            foreach (var t in StrainManager.Instance.ActivatedStrain.Keys)
            {
                data.ActiveStrains[i] = (StrainManager.Instance.ActivatedStrain[t]);
                i++;
            }
        }

        /// <summary>
        /// Same positional copy as RegisterStrain, but the ActiveBonus array grows one slot at a
        /// time when it runs out. It never shrinks, so stale entries past the current count remain.
        /// </summary>
        private void RegisterBonus(BaseData data)
        {
            var i = 0;
            foreach (var t in StrainManager.Instance.ActivatedBonus.Keys)
            {
                if (i >= data.ActiveBonus.Length)
                    Array.Resize(ref data.ActiveBonus, i+1);
                
                data.ActiveBonus[i] = (StrainManager.Instance.ActivatedBonus[t]);
                i++;
            }
        }

        /// <summary>
        /// Upgrades are counted as extra board capacity gained during the run; for example, a max
        /// of 5 against a starting max of 3 stores 2.
        /// </summary>
        private void RegisterUpgradeCount(BaseData data) =>
            data.UpgradeCount = ChessDataManager.Instance.MaxPieceOnBoard -
                                       ChessDataManager.Instance.MaxPieceOnBoardAtStart;

        /// <summary>
        /// Turns the 5x8 tile grid into 40 strings in row-major order (index = row * 8 + column, so
        /// index 33 is row 4, column 1). Each string is one type letter, or empty for a plain tile,
        /// followed by optional markers. For example, a golden tile that is shaking with its power
        /// used gives "G:C:U".
        /// </summary>
        private void AnalyseGrid(BaseData data)
        {
            var stringArray = new string[40];
            var elementIndex = 0;
            // The bounds are fixed at 5 and 8, so BoardManager.Board must be at least that size,
            // and every tile in it must be non-null.
            for (var i = 0; i < 5; i++)
            {
                for (var j = 0; j < 8; j++)
                {
                    var tile = BoardManager.Instance.Board[i, j];

                    // Only one type letter is written; the first true flag in this order wins, so
                    // a hunter tile that is also golden is saved as "H".
                    string tileString = "";
                    if (tile.IsHunter)
                        tileString = "H";
                    else if (tile.IsBenediction)
                        tileString = "B";
                    else if (tile.IsGolden)
                        tileString = "G";
                    else if (tile.IsProtection)
                        tileString = "P";
                    else if (tile.IsPhantom)
                        tileString = "X";
                    else if (tile.IsCursed)
                        tileString = "S";

                    // A fallen tile gets ":F" and never ":C", even if it is also shaking.
                    // HandlePat relies on at most one of these two markers being present.
                    if (tile.HasFell)
                    {
                        tileString += ":F";
                    }
                    else if (tile.IsShaking)
                    {
                        tileString += ":C";
                    }

                    if (tile.PowerUsed)
                    {
                        tileString += ":U";
                    }

                    stringArray[elementIndex] = tileString;
                    elementIndex++;
                }
            }

            data.TilesOnBoard = stringArray;
        }

        /// <summary>
        /// Captures the seven stock slots; an empty slot is stored as an empty string, not null.
        /// StockManager.Places must have at least seven entries.
        /// </summary>
        private void RegisterPieceInStock(BaseData data)
        {
            var stringData = new string[7];
            for (var i = 0; i < stringData.Length; i++)
            {
                if (StockManager.Instance.Places[i].Piece == null)
                {
                    stringData[i] = "";
                    continue;
                }
                var piece = StockManager.Instance.Places[i].Piece;
                stringData[i] = ComputePieceDataToSave(piece);
            }
            
            data.PiecesInStock = stringData;
        }
        
        /// <summary>
        /// Builds a piece token as type prefix, then color and appearance letters, then optional
        /// segments. Example: a white golden pawn with blessing counter 2, starting tile (1,3) and
        /// strain counter 0 gives "P_WG_BLESS:2_StartingTile:1,3_0".
        /// </summary>
        string ComputePieceDataToSave(BasePieceBehaviour piece)
        {
            string pieceString;

            var pieceType = piece.GetPieceType(true);
            
            string pieceLastNameId = "";

            // On commence par le type de pièce
            pieceString = GetPieceStringWithPieceType(pieceType);

            //Couleur
            if (piece.PieceColor == PieceColor.WHITE)
                pieceLastNameId += "W";
            else
                pieceLastNameId += "B";

            //Apparence
            if (piece.Modifier.IsGolden)
                pieceLastNameId += "G";
            else if (piece.Modifier.IsPhantom)
                pieceLastNameId += "X";

            //Effect
            if (piece.Modifier.IsBenediction)
                pieceLastNameId += $"_BLESS:{piece.Modifier.BenedictionDurationCounter}";

            // Status segments are appended in a fixed order, and each carries its current duration
            // counter after the colon.
            if (piece.Modifier.IsProtected)
                pieceLastNameId += $"_PROTECT:{piece.Modifier.ProtectionDurationCounter}";

            if (piece.Modifier.IsTrapped)
                pieceLastNameId += $"_TRAP:{piece.Modifier.TrapDurationCounter}";

            if (piece.EnemyAbilityModifier.IsClock)
                pieceLastNameId += $"_STASIS:{piece.EnemyAbilityModifier.CurrentClockCounter}";

            // The promoted marker ends with a colon but carries no number.
            if (piece.Modifier.IsPromoted)
                pieceLastNameId += "_PROMOTED:";

            // Only one enemy role suffix is written; boss takes precedence over crumbler, invoker
            // and magician.
            if (piece.EnemyAbilityModifier.IsBoss)
                pieceLastNameId += "_E";
            else if (piece.EnemyAbilityModifier.IsCrumbler)
                pieceLastNameId += "_C";
            else if (piece.EnemyAbilityModifier.IsInvoker)
                pieceLastNameId += "_I";
            else if (piece.EnemyAbilityModifier.IsMagician)
                pieceLastNameId += "_M";


            // The starting-tile segment is left out when the piece has no starting tile or that
            // tile is not found on the board.
            var posInBoard = GetTilePosition(piece.StartingTile);
            if (posInBoard.HasValue)
            {
                var i = posInBoard.Value.Item1;
                var j = posInBoard.Value.Item2;

                pieceLastNameId += $"_StartingTile:{i},{j}";
            }

            // Every piece is expected to carry a NoHeroStrainBehaviour component; without one,
            // GetComponent returns null and reading Counter throws.
            pieceLastNameId += "_" + piece.GetComponent<NoHeroStrainBehaviour>().Counter;

            return pieceString + pieceLastNameId;
        }

        /// <summary>
        /// Maps a piece type to its two-character token prefix; the same mapping is used for full
        /// saves and for RegisterFirstPiece.
        /// </summary>
        private string GetPieceStringWithPieceType(PieceType type)
        {
            //SAVE
            string pieceString;
            switch (type)
            {
                case PieceType.PAWN:
                    pieceString = "P_";
                    break;
                case PieceType.ROOK:
                    pieceString = "R_";
                    break;
                case PieceType.KNIGHT:
                    pieceString = "N_";
                    break;
                case PieceType.BISHOP:
                    pieceString = "B_";
                    break;
                case PieceType.QUEEN:
                    pieceString = "Q_";
                    break;
                case PieceType.KING:
                    pieceString = "K_";
                    break;
                // Any other type, such as PieceType.NONE, throws, which aborts the whole save that
                // asked for it.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return pieceString;
        }

        /// <summary>
        /// Captures the five gambit slots: each name, plus the GambitStrainExpire counter in the
        /// matching slot. GambitManager.GambitPlaces must have at least five entries.
        /// </summary>
        private void RegisterCurrentGambits(BaseData data)
        {
            //SAVE
            var stringData = new string[5];
            var gambitStrainData = new int[5];
            for (var i = 0; i < stringData.Length; i++)
            {
                if (GambitManager.Instance.GambitPlaces[i].CurrentGambit != null)
                {
                    stringData[i] = GambitManager.Instance.GambitPlaces[i].CurrentGambit.Info.GambitName;
                    var strain = GambitManager.Instance.GambitPlaces[i].CurrentGambit
                        .GetComponent<GambitStrainExpire>();

                    // A gambit without an expiry component keeps the int array's default of 0 in
                    // its slot.
                    if (strain != null)
                    {
                        gambitStrainData[i] = strain.Counter;
                    }
                    
                    continue;
                }

                // An empty slot is saved as a null name. The tutorial starter data uses ""
                // instead, so code reading these names may see either form.
                stringData[i] = null;
                gambitStrainData[i] = 0;
            }

            data.CurrentGambits = stringData;
            data.StrainsExpireGambit = gambitStrainData;
        }
        
        /// <summary>
        /// Only points the in-memory data at the manager's boss list; nothing is written until the
        /// next Save.Store.
        /// </summary>
        public void RegisterBossOrder() => DataManager.Instance.Data.BossOrder = BossManager.Instance.RunBosses;
        /// <summary>
        /// Same as RegisterBossOrder for the wave list: the reference is assigned and storage
        /// happens on a later save.
        /// </summary>
        public void RegisterWaveOrder() => DataManager.Instance.Data.Waves = WaveManager.Instance.Waves;
        
        /// <summary>
        /// Writes piece tokens for the 5x8 board into DataManager.Instance.Data in the same
        /// row-major layout as AnalyseGrid. CurrentRunState must already be set, because it decides
        /// whether black pieces are kept.
        /// </summary>
        public void RegisterPieceOnBoard()
        {
           
            var playerPhaseState = DataManager.Instance.Data.CurrentRunState == State.INGAME;
            var stringArray = new string[40];
            var elementIndex = 0;
            for (var i = 0; i < 5; i++)
            {
                for (var j = 0; j < 8; j++)
                {
                    var tile = BoardManager.Instance.Board[i, j];

                    if (tile.Piece != null)
                    {
                        // White pieces are always kept. Black pieces are kept only during INGAME,
                        // so a save made in placement or the shop leaves enemy squares empty.
                        if (tile.Piece.PieceColor == PieceColor.WHITE ||
                            (tile.Piece.PieceColor == PieceColor.BLACK && playerPhaseState))
                        {
                            stringArray[elementIndex] = ComputePieceDataToSave(tile.Piece);
                        }
                        else
                        {
                            stringArray[elementIndex] = "";
                        }
                    }
                    else
                    {
                        stringArray[elementIndex] = "";
                    }

                    elementIndex++;
                }
            }

            DataManager.Instance.Data.PiecesOnBoard = stringArray;
        }

        /// <summary>
        /// Seeds the board with the chosen starting white pieces and stores immediately. Each token
        /// is prefix + "W_0", for example "P_W_0", and the board is wiped first so no earlier
        /// pieces remain.
        /// </summary>
        public void RegisterFirstPiece(PieceType[] types)
        {
            DataManager.Instance.Data.PiecesOnBoard = new string[40];

            // These are row-major board indices: 33 is row 4 column 1, 26 is row 3 column 2, and
            // 35 is row 4 column 3.
            var positions = new[] { 33, 26, 35 };
            var positions2 = new[] { 33, 35 };

            // With two types the middle square is skipped and pieces go to 33 and 35. With one
            // type it uses 33. More than three types would index past the array and throw.
            var pos = positions;
            if (types.Length == 2)
                pos = positions2;
            
            for (int i = 0; i < types.Length; i++)
            {
                var type = types[i];
                DataManager.Instance.Data.PiecesOnBoard[pos[i]] = GetPieceStringWithPieceType(type) + "W_0";
            }


            Save.Store(DataManager.Instance.Data, "SAVE");
        }

        public void ResetWaveCount()
        {
            DataManager.Instance.Data.CurrentWave = 0;
        }

        /// <summary>
        /// Linear search over the board for this exact tile object. It returns null for a null tile
        /// or a tile not on the board, and otherwise returns the first (row, column) match.
        /// </summary>
        private (int, int)? GetTilePosition(TileBehaviour tile)
        {
            if (tile == null)
            {
                return null;
            }

            for (var i = 0; i < BoardManager.Instance.Board.GetLength(0); i++)
            for (var j = 0; j < BoardManager.Instance.Board.GetLength(1); j++)
            {
                if (BoardManager.Instance.Board[i, j] != tile) continue;
                return (i, j);
            }

            return null;
        }

        /// <summary>
        /// Ends the run and clears every run-scoped field, including the Pat_ snapshot, back to
        /// empty arrays of the sizes the save helpers index (40 board cells, 7 stock slots, 5
        /// gambit slots). Then it stores the result.
        /// </summary>
        public void EraseRunData()
        {
            BaseData dataToSave = DataManager.Instance.Data;
            dataToSave.RunInProgress = false;

            DataManager.Instance.Data.ClockPieces = null; //DK_SPECIFIC

            DataManager.Instance.Data.PiecesOnBoard = new string[40];
            DataManager.Instance.Data.Pat_PiecesOnBoard = new string[40];
            
            DataManager.Instance.Data.PiecesInStock = new string[7];
            DataManager.Instance.Data.Pat_PiecesInStock = new string[7];
            
            DataManager.Instance.Data.TilesOnBoard = new string[40];
            DataManager.Instance.Data.Pat_TilesOnBoard = new string[40];
            
            DataManager.Instance.Data.CurrentGambits = new string[5];
            DataManager.Instance.Data.Pat_CurrentGambits = new string[5];

            DataManager.Instance.Data.Pat_Money = 0;
            DataManager.Instance.Data.Pat_StrainsExpireGambit = new int[5];
            
            
            DataManager.Instance.Data.BuildValues = new float[20];

            DataManager.Instance.Data.ShopItemToBuy = new bool[4];
            DataManager.Instance.Data.ShopTokenToBuy = new bool[4];


            DataManager.Instance.Data.CurrentWave = 0;
            DataManager.Instance.Data.Coins = 0;
            DataManager.Instance.Data.PatCount = 0;
            DataManager.Instance.Data.UpgradeCount = 0;

            DataManager.Instance.Data.DragonEggCounter = 0;
            DataManager.Instance.Data.DragonEggRarity = Rarity.COMMON;

            DataManager.Instance.Data.BossToothCoin = 0;
            
            // The cauldron slots reset to -1 rather than 0.
            DataManager.Instance.Data.CauldronPieceCaptured = new[] { -1, -1, -1 };
            DataManager.Instance.Data.HourglassCount = 0;
            DataManager.Instance.Data.AFKCounter = 0;
            
            DataManager.Instance.Data.BribeCount = 0;
            DataManager.Instance.Data.SacrificeCount = 0;
            DataManager.Instance.Data.CollectorCount = 0;

            DataManager.Instance.Data.EquivalentExchangeGambit = 0;
            DataManager.Instance.Data.FlowIndex = 0;

            DataManager.Instance.Data.RoundCount = 0;

            DataManager.Instance.Data.PieceCapturedDuringStage = 0;
            DataManager.Instance.Data.AlchemistUsed = false;
            DataManager.Instance.Data.DiceGambit_Used = false;
            DataManager.Instance.Data.Proliferation_Used = false;
            
            DataManager.Instance.Data.ChineseOpening_Used = false;
            DataManager.Instance.Data.Chronobreak_Used = false;
            DataManager.Instance.Data.Berzerker_Used = false;
            DataManager.Instance.Data.QueenAnt_Used = false;
            DataManager.Instance.Data.DungeonGambit_Used = false;
            
            DataManager.Instance.Data.Protector_Used = false;
            DataManager.Instance.Data.Goddess_Used = false;
            DataManager.Instance.Data.BannerGambit_Used = false;
            DataManager.Instance.Data.LudoGambit_Used = false;
            
            DataManager.Instance.Data.Makibishi_Used = false;
            DataManager.Instance.Data.ChickenCounter_Used = false;
            DataManager.Instance.Data.KeyOfLife_Used = false;
            DataManager.Instance.Data.HiddenQueen_Used = false;

            DataManager.Instance.Data.ShopReroll = 0;

            DataManager.Instance.Data.GambitsGachapon = new int[3];
            DataManager.Instance.Data.PieceWheel = new int[3];
            DataManager.Instance.Data.Pachinko = new int[3];

            DataManager.Instance.Data.BossMaskColor = MASK_COLOR.WHITE;
            DataManager.Instance.Data.LastPieceLost = PieceType.NONE;

            // Clearing the old list also empties any other holder of that same list object, such
            // as the ChessDataManager list SaveProgressionShop assigns here. A new list is then
            // attached in its place.
            if (DataManager.Instance.Data.OccurrenceCounts != null)
                DataManager.Instance.Data.OccurrenceCounts.Clear();

            DataManager.Instance.Data.OccurrenceCounts = new System.Collections.Generic.List<OccurenceCount>();
            
            Save.Store(dataToSave, "SAVE");
        }

        /// <summary>
        /// Puts lock entries into gambit slots 2 to 4 and sets the three strain lock values. It
        /// does not store; the locks are persisted by whatever save runs next. CurrentGambits must
        /// have at least five slots.
        /// </summary>
        public void AddLocks()
        {
            //SAVE
            DataManager.Instance.Data.StrainLock_1 = 1;
            DataManager.Instance.Data.StrainLock_2 = 2;
            DataManager.Instance.Data.StrainLock_3 = 3;

            DataManager.Instance.Data.CurrentGambits[2] = "lock_name_1";
            DataManager.Instance.Data.CurrentGambits[3] = "lock_name_2";
            DataManager.Instance.Data.CurrentGambits[4] = "lock_name_3";

            // Runs after the data is updated, so GambitManager sees the lock names already in
            // place.
            GambitManager.Instance.PlaceLocks();
        }

        /// <summary>
        /// Shop-time save: it refreshes coins, shop purchase flags, occurrence counts, upgrades,
        /// gambits, stock, tiles, gambit values and board. It skips the run-state, WIN/LOSE and pat
        /// handling of SaveProgression, and it always captures the board.
        /// </summary>
        public void SaveProgressionShop()
        {
            if (!ChessDataManager.Instance.TutorialDonePlaytest)
                return;

            BaseData dataToSave = DataManager.Instance.Data;

            //SAVE
            dataToSave.Coins = ChessDataManager.Instance.Coins;
            // The arrays and the occurrence list are assigned by reference, so this data then
            // shares them with ChessDataManager.
            dataToSave.ShopItemToBuy = ChessDataManager.Instance.ShopItemToBuy;
            dataToSave.ShopTokenToBuy = ChessDataManager.Instance.ShopTokenToBuy;
            dataToSave.OccurrenceCounts = ChessDataManager.Instance.OccurrenceCounts;
            
            dataToSave.UpgradeCount = ChessDataManager.Instance.MaxPieceOnBoard -
                                      ChessDataManager.Instance.MaxPieceOnBoardAtStart;
            
            RegisterCurrentGambits(dataToSave);
            RegisterPieceInStock(dataToSave);
            AnalyseGrid(dataToSave);
            SaveGambitValues(dataToSave);
            RegisterPieceOnBoard();

            Save.Store(dataToSave, "SAVE");
        }   
        
        /// <summary>
        /// Reroll save: it refreshes coins, gambits, stock, tiles, gambit values and board, and
        /// stores them. Shop purchase flags, occurrence counts and upgrades are left as last saved.
        /// </summary>
        public void SaveReroll()
        {
            if (!ChessDataManager.Instance.TutorialDonePlaytest)
                return;

            BaseData dataToSave = DataManager.Instance.Data;

            //SAVE
            dataToSave.Coins = ChessDataManager.Instance.Coins;

            RegisterCurrentGambits(dataToSave);
            RegisterPieceInStock(dataToSave);
            AnalyseGrid(dataToSave);
            SaveGambitValues(dataToSave);
            RegisterPieceOnBoard();

            Save.Store(dataToSave, "SAVE");
        }
    }
}
