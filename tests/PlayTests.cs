/*
 * Plays the game without a player through scripted input ("press", "drag", "wait", "type", "key",
 * "show") to check moves, captures, promotion, pats, waits, crumbling tiles, special tiles and
 * what the save keeps. Most tests start from one cached save. SavedRun plays seed 12345 up to its
 * first move once. Continue rewrites that save's board, pat snapshot and any other fields, then
 * boots a game that continues it from the menu. Start reseeds the engine's random numbers to 0
 * before every boot so the enemy's answers repeat, and Dispose puts back the state held when the
 * test instance was built. Squares map to a 5-row, 8-column array whose row 0 is rank 5.
 */
using System;
using System.IO;
using System.Linq;
using Sytavio.Core;
using Sytavio.SaveSystem;
using Xunit;

namespace Sytavio.CHE.Tests
{
    public class PlayTests : IDisposable
    {
        #region Helpers

        /// <summary>
        /// Preset save with the tutorial and shop flags set to true; Start writes it before each
        /// boot unless a test passes its own save text.
        /// </summary>
        private const string SAVE = "{\"TutorialDone_Playtest\": true, \"TutorialStockToBoard_Seen\": true, \"SecondShopDone\": true}";

        /// <summary>
        /// Save text of the seeded run's first game, filled by the first SavedRun call and then
        /// shared by every later test in the process; null until then.
        /// </summary>
        private static string s_SavedRun;

        /// <summary>
        /// The engine's random numbers as the other tests left them: given back once a test is done.
        /// </summary>
        private readonly UnityEngine.Random.State m_Random = UnityEngine.Random.state;

        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so the state
        /// captured by the field initializer is restored after every test and Start's reseeding
        /// stays within this class.
        /// </summary>
        public void Dispose()
        {
            UnityEngine.Random.state = m_Random;
        }

        /// <summary>
        /// The game started on a save, the engine's random numbers from their start (the enemy's choices repeat).
        /// </summary>
        private static Game Start(string save = SAVE)
        {
            // Reseeding before the game is created makes every boot draw the same random sequence.
            UnityEngine.Random.InitState(0);
            Game l_Game = new Game();
            // The save must be on disk before Boot so the game starts from it.
            File.WriteAllText(l_Game.SavePath, save);
            l_Game.Boot();
            return l_Game;
        }

        /// <summary>
        /// A new run on seed 12345 (king b1, rook c2, bishop d1 against pawns a4 and d4), its game started.
        /// </summary>
        private static Game NewGame()
        {
            Game l_Game = Start();
            // The waits cover the menu changes and the spinning piece wheels; Ready ends
            // placement, and the assertion below stops the test early if play was not reached.
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "type 12345", "press StartRunCanvas.NewRun", "wait 4",
                "press CanvasPieceSelector.StopWheels", "wait 14", "press CanvasPreparation.Ready", "wait 2");
            Assert.Equal(State.INGAME, GameManager.Instance.CurrentState);
            return l_Game;
        }

        /// <summary>
        /// The save a run writes during its first game, on which each test sets the board it needs.
        /// </summary>
        private static Data SavedRun()
        {
            // Only the first caller plays the run; later calls reuse the stored text.
            if (s_SavedRun == null)
            {
                using Game l_Game = NewGame();
                // One move and the enemy's answer are played because the run is saved on the
                // player's turn.
                l_Game.Run("drag c2 c4", "wait 5");
                s_SavedRun = File.ReadAllText(l_Game.SavePath);
            }

            // Deserialising again on each call gives every caller its own Data to change.
            return Serializer.Deserialize<Data>(s_SavedRun);
        }

        /// <summary>
        /// The saved run continued from the menu with these pieces on the board, written as the save writes them
        /// followed by their square ("K_WG_BLESS:0@a1"); the pat snapshot holds the white ones.
        /// </summary>
        private static Game Continue(Action<Data> change, params string[] pieces)
        {
            Data l_Data = SavedRun();
            // The board becomes 40 empty slots (5 rows of 8), so only the listed pieces appear.
            l_Data.PiecesOnBoard = new string[40];
            foreach (string l_Piece in pieces)
            {
                string l_Code = l_Piece.Split('@')[0];
                string l_Square = l_Piece.Split('@')[1];
                // Example "K_WG_BLESS:0@a1": row 5-1 = 4, column 0, slot 32; the cut falls at
                // index 4 after "K_WG", giving "K_WG_StartingTile:4,0_BLESS:0_0".
                int l_Row = 5 - (l_Square[1] - '0');
                int l_Column = l_Square[0] - 'a';
                // The search starts at index 2 to pass the underscore after the type letter, and
                // the appended "_" makes a code without modifiers cut at its end: "R_W" on a1
                // becomes "R_W_StartingTile:4,0_0".
                int l_Cut = (l_Code + "_").IndexOf('_', 2);
                l_Data.PiecesOnBoard[l_Row * 8 + l_Column] = l_Code.Substring(0, l_Cut) + "_StartingTile:" + l_Row + "," + l_Column + l_Code.Substring(l_Cut) + "_0";
            }

            // Slots whose code contains "_W" are kept; all others, empty or black, become "" in
            // the snapshot a pat replays from.
            l_Data.Pat_PiecesOnBoard = l_Data.PiecesOnBoard.Select(p => p != null && p.Contains("_W") ? p : "").ToArray();
            // The change runs last, so a test can still overwrite the board or the snapshot.
            change?.Invoke(l_Data);

            Game l_Game = Start(Serializer.Serialize(l_Data, typeof(Data)));
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "press StartRunCanvas.Continue", "wait 6");
            Assert.Equal(State.INGAME, GameManager.Instance.CurrentState);
            return l_Game;
        }

        /// <summary>
        /// Same square-to-slot formula as Continue: "c3" gives (5-3)*8+2 = 18.
        /// </summary>
        private static void Tile(Data data, string square, string tile) => data.TilesOnBoard[(5 - (square[1] - '0')) * 8 + square[0] - 'a'] = tile;

        private static TileBehaviour Square(string name) => Host.Board.Square(name);

        private static BasePieceBehaviour Piece(string square) => Square(square).Piece;

        private static string Squares(BasePieceBehaviour piece)
        {
            // Names are sorted so the expected strings do not depend on the order
            // GetTilesAvailable returns.
            return string.Join(" ", piece.GetTilesAvailable().Select(t => Name(t)).OrderBy(s => s));
        }

        /// <summary>
        /// Inverse of the square mapping, found by scanning the board for the tile: row 4, column 0
        /// gives "a1"; "?" when the tile is not on the board.
        /// </summary>
        private static string Name(TileBehaviour tile)
        {
            TileBehaviour[,] l_Board = BoardManager.Instance.Board;
            for (int i = 0; i < l_Board.GetLength(0); i++)
            {
                for (int j = 0; j < l_Board.GetLength(1); j++)
                {
                    if (l_Board[i, j] == tile)
                    {
                        return (char)('a' + j) + (5 - i).ToString();
                    }
                }
            }

            return "?";
        }

        /// <summary>
        /// Reads what the game last wrote to disk, not its in-memory Data.
        /// </summary>
        private static Data SavedData(Game game) => Serializer.Deserialize<Data>(File.ReadAllText(game.SavePath));

        #endregion

        [Fact]
        public void ACaptureRemovesTheEnemyAndTheEnemyAnswers_TheLastCaptureWinsAndPays()
        {
            using Game l_Game = NewGame();
            // After the rook goes to c4, the enemy's answer leaves a pawn on d3.
            l_Game.Run("drag c2 c4", "wait 5");
            Assert.Equal(PieceType.PAWN, Piece("d3").GetPieceType(true));

            BasePieceBehaviour l_Rook = Piece("c4");
            BasePieceBehaviour l_Pawn = Piece("a4");
            l_Game.Run("drag c4 a4", "wait 5");
            Assert.Same(l_Rook, Piece("a4"));
            // The captured pawn object is destroyed, and Unity's overloaded == reports a destroyed
            // object as null, which a plain null assertion would not see.
            Assert.True(l_Pawn == null);
            Assert.Single(EnemyManager.Instance.EnemyPieces);
            // The one enemy left answered by moving from d3 to d2.
            Assert.Equal(PieceColor.BLACK, Piece("d2").PieceColor);
            Assert.Null(Square("d3").Piece);
            Assert.True(TurnManager.Instance.CanPlay);
            Assert.Contains("turn: yours", l_Game.Run("show"));

            // Taking d2, the last enemy, wins; coins stay 0 until the win screen is closed.
            l_Game.Run("drag a4 d4", "wait 5", "drag d4 d2", "wait 5");
            Assert.Equal(State.WIN, GameManager.Instance.CurrentState);
            Assert.Equal(0, ChessDataManager.Instance.Coins);

            l_Game.Run("wait 5", "press WinCanvas.ButtonClick", "wait 3");
            Assert.Equal(State.SHOP, GameManager.Instance.CurrentState);
            // Closing the win screen leads to the shop with 5 + 2 = 7 coins and the wave counter
            // at 1.
            Assert.Equal(5 + 2, ChessDataManager.Instance.Coins);
            Assert.Equal(1, ChessDataManager.Instance.CurrentWave);
        }

        [Fact]
        public void EachPieceTypeMovesAsInChess_ItsOwnPiecesBlockIt_ItCapturesEnemiesThatAreNotProtected()
        {
            //   5  r  p  .  b^ .     (the bishop d5 is protected)
            //   4  .  .  P  .  .
            //   3  Q  .  .  .  n
            //   2  .  N  .  B  .
            //   1  R  .  K  .  .
            using Game l_Game = Continue(null, "R_B@a5", "P_B@b5", "B_B_PROTECT:0@d5", "P_W@c4", "Q_W@a3", "N_B@e3", "N_W@b2", "B_W@d2", "R_W@a1", "K_W@c1");

            // The pawn steps to c5 and takes b5 diagonally; d5, also diagonal, is not offered
            // because that bishop is protected.
            Assert.Equal("b5 c5", Squares(Piece("c4")));
            Assert.Equal("a2 a4 a5 b3 b4 c3 c5 d3 e3", Squares(Piece("a3")));
            // The rook is blocked by its own queen on a3 and king on c1.
            Assert.Equal("a2 b1", Squares(Piece("a1")));
            Assert.Equal("b1 c2 d1", Squares(Piece("c1")));
            // c4 holds a white pawn, so the knight may not land there.
            Assert.Equal("a4 d1 d3", Squares(Piece("b2")));
            // The bishop can take a5 and e3 but not c1, where its own king stands.
            Assert.Equal("a5 b4 c3 e1 e3", Squares(Piece("d2")));
            // The black pawn moves down the board: b4 ahead, and c4 as a capture.
            Assert.Equal("b4 c4", Squares(Piece("b5")));

            // A move off the lit tiles is refused; a lit one is played.
            l_Game.Run("drag b2 c3", "wait 1");
            Assert.Equal(PieceType.KNIGHT, Piece("b2").GetPieceType(true));
            Assert.True(TurnManager.Instance.CanPlay);
            l_Game.Run("drag b2 d3", "wait 1");
            Assert.Null(Square("b2").Piece);
            Assert.Equal(PieceType.KNIGHT, Piece("d3").GetPieceType(true));
        }

        [Fact]
        public void APawnOnTheLastRowIsPromoted_UnderCostlyPromotionTheChoiceIsPaidAndRefusedWithoutTheCoins()
        {
            using Game l_Game = Continue(d =>
            {
                // Strains are flags indexed by the enum's value.
                d.ActiveStrains[(int)Strain.COSTLY_PROMOTION] = true;
                d.Coins = 4;
            }, "P_W@a4", "K_W@e1", "K_B@e5");

            // Reaching rank 5 opens the promotion choice.
            l_Game.Run("drag a4 a5", "wait 3");
            Assert.Equal(State.PROMOTION, GameManager.Instance.CurrentState);
            Assert.Contains("[promotion]  #1 QUEEN $5  #2 ROOK $3", l_Game.Run("show"));

            // The queen costs 5 with only 4 coins, so the choice is refused and state and coins
            // are unchanged.
            l_Game.Run("press ButtonPromotion#1.OnClick", "wait 1");
            Assert.Equal(State.PROMOTION, GameManager.Instance.CurrentState);
            Assert.Equal(4, ChessDataManager.Instance.Coins);

            // The rook costs 3, leaving 4 - 3 = 1 coin, and play resumes.
            l_Game.Run("press ButtonPromotion#2.OnClick", "wait 3");
            Assert.Equal(State.INGAME, GameManager.Instance.CurrentState);
            Assert.Equal(1, ChessDataManager.Instance.Coins);
            Assert.Equal(PieceType.ROOK, Piece("a5").GetPieceType(true));
            Assert.True(Piece("a5").Modifier.IsPromoted);
            Assert.Null(Square("e5").Piece);
            Assert.True(TurnManager.Instance.CanPlay);
        }

        [Fact]
        public void TheLastWhitePieceCapturedLosesTheRunAndErasesItsSave()
        {
            using Game l_Game = Continue(null, "K_W@c1", "P_B@a3");
            // The king steps to b2, where the pawn on a3 takes it diagonally, leaving no white
            // piece.
            l_Game.Run("drag c1 b2", "wait 5");

            Assert.Equal(State.LOSE, GameManager.Instance.CurrentState);
            Assert.Equal(PieceColor.BLACK, Piece("b2").PieceColor);
            // The wait button is hidden by scaling it to zero.
            Assert.Equal(UnityEngine.Vector3.zero, UnityEngine.Object.FindObjectOfType<WaitButton>().transform.localScale);
            Data l_Saved = SavedData(l_Game);
            // The save records the ended run, counts the loss once and leaves every board slot
            // null or empty.
            Assert.False(l_Saved.RunInProgress);
            Assert.Equal(1, l_Saved.LoseCounter);
            Assert.All(l_Saved.PiecesOnBoard, p => Assert.True(string.IsNullOrEmpty(p)));
        }

        [Fact]
        public void NoLegalMoveIsAPat_TheGameIsReplayedFromItsSnapshot_TheThirdPatEndsTheRun()
        {
            // The white pawn is blocked, and waiting lets the enemy pawn, blocked as well, hand the turn back.
            using (Game l_Game = Continue(d => d.Pat_PiecesInStock[0] = "R_W_0", "P_W@a2", "P_B@a3"))
            {
                // With no legal move, waiting hands the turn to the enemy pawn, which is also
                // stuck; this counts as a pat, and the save already holds count 1 and the
                // placement state to resume in.
                l_Game.Run("press WaitButton.OnClick", "wait 1");
                Assert.Equal(1, PatManager.Instance.PatCounter);
                Assert.Equal(1, SavedData(l_Game).PatCount);
                Assert.Equal(State.BOARD_PLACEMENT, SavedData(l_Game).CurrentRunState);

                // After the replay, the snapshot's white pawn is back on a2 and the rook in the
                // stock, and the enemies stand where seed 12345's wave puts them, so a3 is empty.
                l_Game.Run("wait 6");
                Assert.Equal(State.BOARD_PLACEMENT, GameManager.Instance.CurrentState);
                Assert.Equal(PieceColor.WHITE, Piece("a2").PieceColor);
                Assert.Equal(PieceType.ROOK, StockManager.Instance.Places[0].Piece.GetPieceType(true));
                Assert.Equal(PieceColor.BLACK, Piece("a4").PieceColor);
                Assert.Equal(PieceColor.BLACK, Piece("d4").PieceColor);
                Assert.Null(Square("a3").Piece);
            }

            using Game l_Third = Continue(d => d.PatCount = 2, "P_W@a2", "P_B@a3");
            l_Third.Run("press WaitButton.OnClick", "wait 4");
            Assert.Equal(State.LOSE, GameManager.Instance.CurrentState);
            Assert.False(SavedData(l_Third).RunInProgress);
        }

        [Fact]
        public void ContinuingASavedRunBringsBackEveryPieceWithItsModifiers_TheStockKeepsItsTypes_AndItIsSavedTheSame()
        {
            using Game l_Game = Continue(d =>
            {
                // Stock codes with modifiers, a golden knight, a phantom rook and an empty last
                // slot.
                d.PiecesInStock = new[] { "P_W_PROTECT:1_0", "Q_W_PROMOTED:_0", "B_W_TRAP:1_0", "K_W_BLESS:0_0", "N_WG_0", "R_WX_0", "" };
                d.CurrentGambits = new[] { "thunder_name", "", "", "", "" };
                d.Coins = 12;
                d.CurrentWave = 2;
                Tile(d, "c3", "G");
            }, "K_WG_BLESS:0@a1", "Q_W_PROTECT:0_PROMOTED:@b1", "R_WX@c1", "N_W_TRAP:1@d2",
                "K_B_E@a5", "P_B_C@c5", "N_B_I@e5", "B_B_M@e4", "P_B_STASIS:2@d4");

            // Letters after the colour (G, X) and suffixes on the board codes come back as the
            // flags asserted below, and so do the black pieces' ability suffixes, including the
            // clock counter of 2.
            Assert.True(Piece("a1").Modifier.IsGolden && Piece("a1").Modifier.IsBenediction);
            Assert.True(Piece("b1").Modifier.IsProtected && Piece("b1").Modifier.IsPromoted);
            Assert.True(Piece("c1").Modifier.IsPhantom);
            Assert.True(Piece("d2").Modifier.IsTrapped);
            Assert.True(Piece("a5").EnemyAbilityModifier.IsBoss);
            Assert.True(Piece("c5").EnemyAbilityModifier.IsCrumbler);
            Assert.True(Piece("e5").EnemyAbilityModifier.IsInvoker);
            Assert.True(Piece("e4").EnemyAbilityModifier.IsMagician);
            Assert.True(Piece("d4").EnemyAbilityModifier.IsClock);
            Assert.Equal(2, Piece("d4").EnemyAbilityModifier.CurrentClockCounter);
            // Types are turned into letters by enum value through "PRNBQK", which gives the first
            // six stock types in order.
            Assert.Equal("PQBKNR", new string(StockManager.Instance.Pieces.Take(6).Select(p => "PRNBQK"[(int)p.GetPieceType(true)]).ToArray()));
            Assert.True(StockManager.Instance.Pieces[4].Modifier.IsGolden);
            Assert.True(StockManager.Instance.Pieces[5].Modifier.IsPhantom);
            Assert.Equal("thunder_name", GambitManager.Instance.GambitPlaces[0].CurrentGambit.Info.GambitName);
            Assert.Equal(12, ChessDataManager.Instance.Coins);
            Assert.Equal(2, ChessDataManager.Instance.CurrentWave);
            Assert.True(Square("c3").IsGolden);

            // A move makes the game write the save again.
            l_Game.Run("drag a1 a2", "wait 5");
            Data l_Saved = SavedData(l_Game);
            // The stock is saved with its types and the G and X letters kept, but the other
            // modifiers dropped.
            Assert.Equal(new[] { "P_W_0", "Q_W_0", "B_W_0", "K_W_0", "N_WG_0", "R_WX_0", "" }, l_Saved.PiecesInStock);
            // Slot 3*8+0 is a2, where the king moved, and 4*8+1 and 4*8+2 are b1 and c1; only
            // prefixes are compared because the starting-tile part follows.
            Assert.StartsWith("K_WG_", l_Saved.PiecesOnBoard[3 * 8 + 0]);
            Assert.StartsWith("Q_W_PROMOTED:_", l_Saved.PiecesOnBoard[4 * 8 + 1]);
            Assert.StartsWith("R_WX_", l_Saved.PiecesOnBoard[4 * 8 + 2]);
            Assert.Equal("thunder_name", l_Saved.CurrentGambits[0]);
            Assert.Equal(12, l_Saved.Coins);
            Assert.Equal(2, l_Saved.CurrentWave);
            // 2*8+2 is c3, the golden tile.
            Assert.Equal("G", l_Saved.TilesOnBoard[2 * 8 + 2]);
        }

        [Fact]
        public void WaitingSkipsTheTurnAndCountsDown_CostlyWaitIsPaid_AfterItsTurnsTheBoardCrumblesAndFalls()
        {
            using Game l_Game = Continue(d =>
            {
                d.ActiveStrains[(int)Strain.COSTLY_WAIT] = true;
                d.Coins = 3;
                d.CrumbleIndex = 9;
            }, "K_W@a1", "K_B@e5");

            // This wait costs 2 coins (3 to 1) and passes the turn; e5 is empty afterwards, and
            // the counter shows 2/3.
            l_Game.Run("press WaitButton.OnClick", "wait 3");
            Assert.Equal(1, ChessDataManager.Instance.Coins);
            Assert.Equal(2, WaitManager.Instance.CurrentWait);
            Assert.Null(Square("e5").Piece);
            Assert.Contains("TXT_WaitCount: 2/3", l_Game.Run("show"));
            // Crumbling has begun, with two tiles shaking.
            Assert.True(CrumbleManager.Instance.CrumbleMode);
            TileBehaviour[] l_Shaking = BoardManager.Instance.Board.Cast<TileBehaviour>().Where(t => t.IsShaking).ToArray();
            Assert.Equal(2, l_Shaking.Length);

            // Not enough coins for the next wait: the turn stays the player's.
            l_Game.Run("press WaitButton.OnClick", "wait 3");
            Assert.Equal(2, WaitManager.Instance.CurrentWait);
            Assert.True(TurnManager.Instance.CanPlay);

            // The king's destination is the first of its three neighbours that is not shaking.
            string l_To = new[] { "a2", "b1", "b2" }.First(t => !Square(t).IsShaking);
            l_Game.Run("drag a1 " + l_To, "wait 4");
            // After the move the shaking tiles have fallen and two more shake, 4 in all, and the
            // crumble index rose from 9 to 11.
            Assert.All(l_Shaking, t => Assert.True(t.HasFell));
            Assert.Equal(4, BoardManager.Instance.Board.Cast<TileBehaviour>().Count(t => t.IsShaking || t.HasFell));
            Assert.Equal(11, SavedData(l_Game).CrumbleIndex);
        }

        [Fact]
        public void APieceLandingOnASpecialTileGetsItsPower_AStockPieceLandsOnALandingRow()
        {
            // The enemy pawn e5 can't move: the white rook goes from tile to tile.
            using Game l_Game = Continue(d =>
            {
                Tile(d, "b1", "S");
                Tile(d, "b3", "X");
                Tile(d, "a3", "P");
                Tile(d, "a2", "G");
                Tile(d, "c2", "B");
            }, "R_W_BLESS:0_PROTECT:0@b2", "K_W@e4", "P_B@e5");

            // The S tile takes away both the blessing and the protection; the modifier is kept to
            // show that later tiles change this same object.
            l_Game.Run("drag b2 b1");
            PieceModifier l_Rook = Piece("b1").Modifier;
            Assert.False(l_Rook.IsBenediction || l_Rook.IsProtected);

            // The X tile puts a phantom copy of the rook in the stock.
            l_Game.Run("wait 3", "drag b1 b3", "wait 1");
            Assert.Equal(PieceType.ROOK, StockManager.Instance.Pieces[0].GetPieceType(true));
            Assert.True(StockManager.Instance.Pieces[0].Modifier.IsPhantom);

            l_Game.Run("wait 2", "drag b3 a3");
            Assert.True(l_Rook.IsProtected);
            l_Game.Run("wait 3", "drag a3 a2");
            Assert.True(l_Rook.IsGolden);
            l_Game.Run("wait 3", "drag a2 c2");
            Assert.True(l_Rook.IsBenediction && l_Rook.IsGolden);
            Assert.Same(l_Rook, Piece("c2").Modifier);

            // The phantom copy lands from the stock on a landing row only, and that is the player's move.
            BasePieceBehaviour l_Copy = StockManager.Instance.Pieces[0];
            // c3 is not a landing row, so the copy stays in the stock.
            l_Game.Run("wait 3", "drag stock1 c3", "wait 1");
            Assert.True(l_Copy.InStock);
            // Landing on d1 makes it a white piece on the board and uses the player's turn.
            l_Game.Run("drag stock1 d1");
            Assert.Same(l_Copy, Piece("d1"));
            Assert.False(l_Copy.InStock);
            Assert.Contains(l_Copy, PieceManager.Instance.GetWhitePieces());
            Assert.False(TurnManager.Instance.CanPlay);
        }

        [Fact]
        public void WinningTheLastWaveShowsTheResultAndEndsTheRun_HoldingRRestartsARunQuickly()
        {
            // Winning at wave 24 shows the result, ends the run and counts one win.
            using (Game l_Game = Continue(d => d.CurrentWave = 24, "R_W@a1", "K_W@e1", "P_B@a5"))
            {
                l_Game.Run("drag a1 a5", "wait 5");
                Assert.Equal(State.RESULT, GameManager.Instance.CurrentState);
                Data l_Saved = SavedData(l_Game);
                Assert.False(l_Saved.RunInProgress);
                Assert.Equal(1, l_Saved.WinCounter);
            }

            using Game l_Restart = NewGame();
            int l_Restarts = 0;
            // The handler counts how many times the quick restart fires.
            InterfaceManager.Instance.OnQuickRestart += () => l_Restarts++;
            // R is held for 2.1 seconds.
            l_Restart.Run("key R 2.1", "wait 1");
            Assert.Equal(1, l_Restarts);
            Assert.Equal(State.PIECE_SELECTION, GameManager.Instance.CurrentState);
            // The restarted run draws a new seed and leaves no pieces in the scene.
            Assert.NotEqual(12345u, DataManager.Instance.Data.Seed);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<BasePieceBehaviour>());
        }
    }
}
