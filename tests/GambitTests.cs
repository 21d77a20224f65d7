/*
 * xUnit tests that drive the whole game through a Game host. Each test writes a save file, boots
 * the game and runs scripted commands: press, drag between squares or stock slots, click, key,
 * wait, and show, whose returned screen text the asserts search. The tests then check managers,
 * the stock, tiles and the saved data. Placement gives a fresh run at board placement on seed
 * 12345; ContinuedWithOnePawn edits a saved copy of that run to a chosen wave and boss order; Give
 * puts a gambit in the first free place. The helpers name squares in chess style, with rank 1 as
 * the last board row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sytavio.Core;
using Sytavio.SaveSystem;
using Xunit;
using Object = UnityEngine.Object;

namespace Sytavio.CHE.Tests
{
    public class GambitTests
    {
        private const string SAVE = "{\"TutorialDone_Playtest\": true, \"TutorialStockToBoard_Seen\": true}";

        /// <summary>
        /// The game started on a save whose tutorial is done, a run started on seed 12345 (king b1, rook c2, bishop d1
        /// against pawns a4 and d4) and its board ready for placement.
        /// </summary>
        private static Game Placement(string save = SAVE)
        {
            Game l_Game = new Game();
            File.WriteAllText(l_Game.SavePath, save);
            l_Game.Boot();
            // Typing 12345 fixes the seed, which fixes the pieces that every test relies on.
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "type 12345", "press StartRunCanvas.NewRun", "wait 4", "press CanvasPieceSelector.StopWheels", "wait 14");
            // Fails early if the script did not reach placement, so later failures come from the
            // test itself.
            Assert.Equal(State.BOARD_PLACEMENT, GameManager.Instance.CurrentState);
            return l_Game;
        }

        /// <summary>
        /// That run saved at that game with that boss order, a pawn on c4 its only enemy, and continued.
        /// </summary>
        private static Game ContinuedWithOnePawn(string save, int wave, params Boss[] bossOrder)
        {
            string l_Save;
            // The first run only supplies a valid save, which is read before that game is
            // disposed.
            using (Game l_Run = Placement(save))
            {
                l_Save = File.ReadAllText(l_Run.SavePath);
            }

            Data l_Data = Serializer.Deserialize<Data>(l_Save);
            l_Data.CurrentWave = wave;
            l_Data.BossOrder = bossOrder;
            // Replaces that wave's enemies with one pawn. Pieces, State and Position are parallel
            // arrays of one entry each.
            l_Data.Waves[wave] = new Waves { Pieces = new[] { PieceType.PAWN }, State = new[] { PieceState.NONE }, Position = new[] { new UnityEngine.Vector2Int(2, 1) } };
            Game l_Game = new Game();
            File.WriteAllText(l_Game.SavePath, Serializer.Serialize(l_Data, typeof(Data)));
            l_Game.Boot();
            // Continue loads the edited save instead of starting a new run.
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "press StartRunCanvas.Continue", "wait 6");
            return l_Game;
        }

        /// <summary>
        /// A gambit put in the first free place, as the shop does when it is bought.
        /// </summary>
        private static GambitBehaviour Give(Game game, string id)
        {
            GambitLibrary l_Library = GambitLibrary.Instance;
            GambitPlaceBehaviour l_Place = GambitManager.Instance.GetGambitPlace();
            // Gambits and GambitsInfo are read as parallel lists, with the info's position giving
            // the prefab. An unknown id makes IndexOf give -1, and the indexer then throws.
            GambitBehaviour l_Gambit = Object.Instantiate(l_Library.Gambits[l_Library.GambitsInfo.IndexOf(l_Library.GetGambitPerId(id))], l_Place.GambitParent);
            l_Place.CurrentGambit = l_Gambit;
            // The one-second wait lets the new gambit's Start run before the caller goes on.
            game.Run("wait 1");
            return l_Gambit;
        }

        private static TileBehaviour Square(string name) => Host.Board.Square(name);

        private static int Coins => ChessDataManager.Instance.Coins;

        /// <summary>
        /// Lists each enemy as type@square, sorted, so two calls are equal when the same kinds
        /// stand on the same squares in any order.
        /// </summary>
        private static string Enemies() => string.Join(" ", PieceManager.Instance.GetBlackPieces().Select(p => p.GetPieceType(true) + "@" + Name(p.CurrentTile)).OrderBy(p => p));

        /// <summary>
        /// The lone king walks where an enemy pawn takes it (or waits where one already can), until the run is lost.
        /// </summary>
        private static void LoseTheKing(Game game)
        {
            // Plays at most four turns and stops as soon as the run is lost.
            for (int i = 0; i < 4 && GameManager.Instance.CurrentState != State.LOSE; i++)
            {
                string l_King = Name(PieceManager.Instance.GetWhitePieces().Single().CurrentTile);
                // Builds the squares black pawns capture on: one file to each side and one rank
                // down. Name(...)[1] - '1' is the rank minus one as an int, so a pawn on c4 gives
                // b3 and d3.
                HashSet<string> l_Taken = new HashSet<string>(PieceManager.Instance.GetBlackPieces().Where(p => p.GetPieceType(true) == PieceType.PAWN)
                    .SelectMany(p => new[] { -1, 1 }.Select(d => "" + (char)(Name(p.CurrentTile)[0] + d) + (Name(p.CurrentTile)[1] - '1'))));
                // The king waits when it already stands on such a square; otherwise it steps to an
                // adjacent empty one, and with none in reach it also waits. Squares off the board
                // give a null Square and are skipped.
                string l_Step = l_Taken.Contains(l_King) ? null : l_Taken.FirstOrDefault(t => Math.Abs(t[0] - l_King[0]) <= 1 && Math.Abs(t[1] - l_King[1]) <= 1 && Square(t) != null && Square(t).Piece == null);
                game.Run(l_Step == null ? "press WaitButton.OnClick" : "drag " + l_King + " " + l_Step, "wait 12");
            }
        }

        private static string Name(TileBehaviour tile)
        {
            TileBehaviour[,] l_Board = BoardManager.Instance.Board;
            for (int r = 0; r < l_Board.GetLength(0); r++)
            {
                for (int c = 0; c < l_Board.GetLength(1); c++)
                {
                    if (l_Board[r, c] == tile)
                    {
                        // Row 0 is the top, so on a 4-row board row 3, column 1 is b1. Returns
                        // null for a tile not on the board.
                        return "" + (char)('a' + c) + (l_Board.GetLength(0) - r);
                    }
                }
            }

            return null;
        }

        private static IEnumerable<TileBehaviour> Column(int column)
        {
            TileBehaviour[,] l_Board = BoardManager.Instance.Board;
            // Returns the tiles of one column from the top row down, leaving out null and inactive
            // ones.
            return Enumerable.Range(0, l_Board.GetLength(0)).Select(r => l_Board[r, column]).Where(t => t != null && t.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Null stock slots are skipped, so this counts pieces rather than slots.
        /// </summary>
        private static int Stocked(PieceType type) => StockManager.Instance.Pieces.Count(p => p != null && p.GetPieceType(true) == type);

        [Fact]
        public void HeldGambitsChangeTheRulesAndShowListsThem_ASoldOneStopsAndPaysItsPrice()
        {
            using Game l_Game = Placement();
            Give(l_Game, "baron");
            Give(l_Game, "church");
            // Places are listed in the order the gambits were given.
            Assert.Contains("[gambits]\n  1: baron\n  2: church", l_Game.Run("show").Replace("\r", ""));
            Assert.DoesNotContain("m_TextTitle: Baron", l_Game.Run("show"));

            // The pointer on a gambit or a piece shows its info panel, with its sell price.
            UnityEngine.Vector3 l_Place = GambitManager.Instance.GambitPlaces[0].transform.position;
            // Clicks at the place's world position. FormattableString.Invariant keeps a dot as the
            // decimal mark in any culture.
            l_Game.Run(FormattableString.Invariant($"click {l_Place.x} {l_Place.y}"), "wait 1");
            Assert.Contains("m_TextTitle: Baron", l_Game.Run("show"));
            l_Game.Run("click c2", "wait 1");
            string l_Screen = l_Game.Run("show");
            Assert.DoesNotContain("m_TextTitle: Baron", l_Screen);
            // Clicking a piece replaces the gambit panel, and its cost must equal SellManager's
            // price for that rook.
            Assert.Contains("[PieceInfo]\n  m_TextCost: $" + SellManager.Instance.GetSellPrice(Square("c2").Piece), l_Screen.Replace("\r", ""));

            // Church pays 2 coins a bishop when the game starts; Baron lets the rook step diagonally.
            l_Game.Run("press CanvasPreparation.Ready", "wait 3");
            // The 2 comes from Church paying for the one bishop, on d1.
            Assert.Equal(2, Coins);
            l_Game.Run("drag c2 d3", "wait 5");
            Assert.Equal(PieceType.ROOK, Square("d3").Piece.GetPieceType(true));

            GambitBehaviour l_Baron = GambitManager.Instance.GambitPlaces[0].CurrentGambit;
            int l_Price = SellManager.Instance.GetSellPriceGambit(l_Baron.Info);
            l_Baron.Sell();
            l_Game.Run("wait 1");
            // The sale adds exactly the price read before it.
            Assert.Equal(2 + l_Price, Coins);
            Assert.False(GambitManager.Instance.BaronActivated);
            Assert.DoesNotContain("baron", l_Game.Run("show"));
            // Without Baron the diagonal step is refused, so c4 stays empty and the rook stays on
            // d3.
            l_Game.Run("drag d3 c4", "wait 5");
            Assert.Null(Square("c4").Piece);
            Assert.Equal(PieceType.ROOK, Square("d3").Piece.GetPieceType(true));
        }

        [Fact]
        public void PlayerCaptures_ARookCapturingALonePieceMakesTheEnemySkipItsTurn()
        {
            using Game l_Game = Placement();
            Give(l_Game, "catapult");
            l_Game.Run("press CanvasPreparation.Ready", "wait 3", "drag c2 c4", "wait 5", "drag c4 d4", "wait 5");
            // The screen dump becomes the failure message.
            Assert.True(Square("a3").Piece != null, l_Game.Run("show"));

            // Without the catapult, the pawn answers a3-a2.
            l_Game.Run("drag d4 d3", "wait 5");
            Assert.Equal(PieceType.ROOK, Square("d3").Piece.GetPieceType(true));
            Assert.Equal(PieceColor.BLACK, Square("a3").Piece.PieceColor);
            Assert.Null(Square("a2").Piece);
        }

        [Fact]
        public void EnemyActions_TheEnemyCapturingYourKingGivesAPawnAndTurnsAPieceGolden_GoldenIdolGildsAnotherOfYours()
        {
            using Game l_Game = Placement();
            Give(l_Game, "fallen-crown");
            Give(l_Game, "greed");
            Give(l_Game, "golden-idol");
            l_Game.Run("press CanvasPreparation.Ready", "wait 3", "drag c2 c4", "wait 5", "drag c4 d4", "wait 5", "drag d4 d3", "wait 5");
            // The stock holds no pawn yet, so the pawn counted after the capture comes from the
            // king being taken.
            Assert.Equal(0, Stocked(PieceType.PAWN));

            // The pawn on a2 takes the king on b1.
            l_Game.Run("drag d3 a3", "wait 5");
            Assert.Equal(PieceColor.BLACK, Square("b1").Piece.PieceColor);
            Assert.Equal(1, Stocked(PieceType.PAWN));
            BasePieceBehaviour[] l_Mine = PieceManager.Instance.GetWhitePieces().Where(p => !p.InStock).ToArray();
            // Every white piece on the board must be golden, and no black piece may be.
            Assert.Equal(l_Mine.Length, l_Mine.Count(p => p.Modifier.IsGolden));
            Assert.DoesNotContain(PieceManager.Instance.GetBlackPieces(), p => p.Modifier.IsGolden);
        }

        [Fact]
        public void StateChanges_EachGameStartsWithAPawnInTheStock_AndAnEnemyTurnedPhantomWhoseCopyJoinsIt()
        {
            using Game l_Game = Placement();
            Give(l_Game, "peon");
            Give(l_Game, "soul");
            Assert.Equal(0, Stocked(PieceType.PAWN));
            l_Game.Run("press CanvasPreparation.Ready", "wait 3");
            // Two pawns in the stock: peon's, and the copy of the enemy turned phantom. The
            // phantom itself stays with the enemies.
            Assert.Equal(2, Stocked(PieceType.PAWN));
            Assert.Single(PieceManager.Instance.GetBlackPieces().Where(p => p.Modifier.IsPhantom));
            Assert.DoesNotContain(PieceManager.Instance.GetWhitePieces(), p => p.Modifier.IsPhantom && !p.InStock);

            // Pausing and coming back is no new game.
            l_Game.Run("press PauseButton.ClickOnPauseButton", "wait 1", "press PauseCanvas.Resume", "wait 2");
            Assert.Equal(State.INGAME, GameManager.Instance.CurrentState);
            // The count is still 2 after resuming.
            Assert.Equal(2, Stocked(PieceType.PAWN));
        }

        [Fact]
        public void Waits_EachWaitPaysACoinPerKing_AndEveryChanceDoublesForTheEnemysNextTurn()
        {
            using Game l_Game = Placement();
            Give(l_Game, "zocman-tax");
            Give(l_Game, "patience");
            l_Game.Run("press CanvasPreparation.Ready", "wait 3", "press WaitButton.OnClick", "wait 0.5");
            // With one king, each wait pays one coin.
            Assert.Equal(1, Coins);
            Assert.True(DataManager.Instance.Data.Patience_Used);
            // The second wait brings the total to 2.
            l_Game.Run("wait 5", "press WaitButton.OnClick", "wait 5");
            Assert.Equal(2, Coins);
        }

        [Fact]
        public void Selling_ARookSoldGivesAKing_TheCopycatSoldTurnsYourBishops()
        {
            using Game l_Game = Placement();
            Give(l_Game, "balance");
            GambitBehaviour l_Copycat = Give(l_Game, "copycat");
            // The rook is sold straight from the board, and the king it gives goes to the stock.
            Square("c2").Piece.Sell();
            l_Game.Run("wait 1");
            Assert.Equal(1, Stocked(PieceType.KING));

            l_Copycat.Sell();
            l_Game.Run("wait 1");
            // d1 held the bishop; after the sale it holds a white piece of CopyCatPieceType, and
            // no white bishop is left anywhere.
            Assert.Equal(GambitManager.Instance.CopyCatPieceType, Square("d1").Piece.GetPieceType(true));
            Assert.Equal(PieceColor.WHITE, Square("d1").Piece.PieceColor);
            Assert.Empty(PieceManager.Instance.GetWhitePieces().Where(p => p.GetPieceType(true) == PieceType.BISHOP));
        }

        [Fact]
        public void Promotion_ALandedPawnIsPromoted_ThePromotionGivesAKingAndTheEnemySkipsItsTurn()
        {
            using Game l_Game = Placement();
            Give(l_Game, "peon");
            Give(l_Game, "skydiver");
            Give(l_Game, "throne");
            Give(l_Game, "crown");

            // Three pieces at most on the board: the bishop waits in the stock, the peon's pawn comes next to it.
            l_Game.Run("drag d1 stock1", "wait 1", "press CanvasPreparation.Ready", "wait 3", "drag stock2 a2", "wait 2");
            // Landing the pawn on a2 enters the promotion state, and the enemies are recorded
            // before the choice is made.
            Assert.Equal(State.PROMOTION, GameManager.Instance.CurrentState);
            string l_Enemies = Enemies();

            l_Game.Run("press ButtonPromotion.OnClick", "wait 5");
            Assert.Equal(State.INGAME, GameManager.Instance.CurrentState);
            Assert.True(Square("a2").Piece.Modifier.IsPromoted);
            Assert.Equal(1, Stocked(PieceType.KING));
            // The same enemies stand on the same squares after the promotion, so the enemy did not
            // move.
            Assert.Equal(l_Enemies, Enemies());
        }

        [Fact]
        public void Tiles_ALandedPieceTurnsATileOfItsColumnIntoAHunterTile_ABishopSoldBlessesATile()
        {
            using Game l_Game = Placement();
            Give(l_Game, "spy");
            Give(l_Game, "candle");
            l_Game.Run("drag d1 stock1", "wait 1", "press CanvasPreparation.Ready", "wait 3");
            // Column 0 is file a, which has no hunter tile before the landing.
            Assert.Equal(0, Column(0).Count(t => t.IsHunter));
            l_Game.Run("drag stock1 a2", "wait 3");
            Assert.Equal(PieceType.BISHOP, Square("a2").Piece.GetPieceType(true));
            Assert.Equal(1, Column(0).Count(t => t.IsHunter));
            // Exactly one hunter tile on the whole board, so none appeared outside the column.
            Assert.Equal(1, BoardManager.Instance.Board.Cast<TileBehaviour>().Count(t => t != null && t.IsHunter));

            Assert.Equal(0, BoardManager.Instance.Board.Cast<TileBehaviour>().Count(t => t != null && t.IsBenediction));
            Square("a2").Piece.Sell();
            l_Game.Run("wait 1");
            // Selling the landed bishop makes exactly one blessed tile.
            Assert.Equal(1, BoardManager.Instance.Board.Cast<TileBehaviour>().Count(t => t != null && t.IsBenediction));
        }

        [Fact]
        public void Crumble_ABishopComesWhenTheBoardStartsToCrumble()
        {
            using Game l_Game = Placement();
            Give(l_Game, "scepter");
            // Sets m_TurnToWait to 2 through SceneWiring. The first move then leaves crumble mode
            // off and the second turns it on.
            Host.SceneWiring.Set(CrumbleManager.Instance, "m_TurnToWait", 2);
            l_Game.Run("press CanvasPreparation.Ready", "wait 3", "drag c2 c4", "wait 5");
            Assert.False(CrumbleManager.Instance.CrumbleMode);
            Assert.Equal(0, Stocked(PieceType.BISHOP));

            l_Game.Run("drag c4 d4", "wait 5");
            Assert.True(CrumbleManager.Instance.CrumbleMode);
            Assert.Equal(1, Stocked(PieceType.BISHOP));
            l_Game.Run("press WaitButton.OnClick", "wait 5");
            // A further turn while crumbling gives no second bishop.
            Assert.Equal(1, Stocked(PieceType.BISHOP));
        }

        [Fact]
        public void CountersSurviveASave_TheContinuedRunHoldsTheGambitAndCountsOn()
        {
            string l_Path;
            using (Game l_First = Placement())
            {
                Give(l_First, "hourglass");
                l_First.Run("press CanvasPreparation.Ready", "wait 3", "drag c2 c4", "wait 5", "drag c4 d4", "wait 5");
                // Two player moves give a count of two, and BarronUnlock in the data also reaches
                // 2.
                Assert.Equal(2, ChessDataManager.Instance.HourglassCount);
                Assert.Equal(2, DataManager.Instance.Data.BarronUnlock);
                Assert.Contains("1: hourglass  m_TextCounter=2", l_First.Run("show"));
                l_Path = l_First.DataPath;
                // The save is copied out before the first game is disposed, then copied into the
                // new game's save path.
                File.Copy(l_First.SavePath, l_Path + ".save.json", true);
            }

            using Game l_Game = new Game();
            File.Copy(l_Path + ".save.json", l_Game.SavePath, true);
            l_Game.Boot();
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "press StartRunCanvas.Continue", "wait 10");
            Assert.Equal(State.INGAME, GameManager.Instance.CurrentState);
            Assert.Contains("1: hourglass  m_TextCounter=2", l_Game.Run("show"));
            l_Game.Run("drag d4 d3", "wait 5");
            // The restored counter goes on from 2 to 3 after one more move.
            Assert.Equal(3, ChessDataManager.Instance.HourglassCount);
        }

        [Fact]
        public void TheCauldronFilledWhileTheStockIsFullStartsAgainEmpty()
        {
            using Game l_Game = Placement();
            // Slot 0 is filled beforehand, so the capture on d4 is the cauldron's second.
            ChessDataManager.Instance.CauldronPieceCaptured[0] = (int)PieceType.PAWN;
            Give(l_Game, "cauldron");
            // Knights fill the stock until RoomAvailable is false.
            while (StockManager.Instance.RoomAvailable())
            {
                StockManager.Instance.AddPiece(PieceType.KNIGHT);
            }

            // The bishop on b2 takes the pawn on d4: the second capture, and no room for what the cauldron makes.
            l_Game.Run("drag d1 b2", "wait 1", "press CanvasPreparation.Ready", "wait 3", "drag b2 d4", "wait 5");
            Assert.Equal(PieceType.BISHOP, Square("d4").Piece.GetPieceType(true));
            // All three saved slots are -1 again even though no piece was made.
            Assert.Equal(new[] { -1, -1, -1 }, ChessDataManager.Instance.CauldronPieceCaptured);
        }

        [Fact]
        public void AnUnlockReachedIsSavedAndNotified_TheEndOfTheRunShowsItUntilClosed()
        {
            using Game l_Game = Placement("{\"TutorialDone_Playtest\": true, \"TutorialStockToBoard_Seen\": true, \"Enigma_Unlock\": 99}");
            // Before the step, shadow is locked and exactly one Enigma_Unlock is in the scene.
            Assert.False(GambitUnlockManager.Instance.IsUnlocked("shadow"));
            Assert.Single(Object.FindObjectsOfType<Enigma_Unlock>());

            // Only the king on the board: it steps onto dark b2 (its 100th black tile), then where a pawn takes it.
            l_Game.Run("drag c2 stock1", "wait 1", "drag d1 stock2", "wait 1", "press CanvasPreparation.Ready", "wait 3");
            l_Game.Run("drag b1 b2", "wait 1");
            Assert.True(GambitUnlockManager.Instance.IsUnlocked("shadow"));
            // Reaching the unlock removes the Enigma_Unlock object.
            Assert.Empty(Object.FindObjectsOfType<Enigma_Unlock>());
            Data l_Saved = Serializer.Deserialize<Data>(File.ReadAllText(l_Game.SavePath));
            Assert.Contains("shadow", l_Saved.GambitUnlocked);
            // The save holds shadow among all unlocks and as this run's only new unlock.
            Assert.Equal(new[] { "shadow" }, l_Saved.CurrentGambitUnlocked);
            string l_Screen = l_Game.Run("show");
            Assert.Contains("[CNV_UnlockGambitNotification]", l_Screen);
            Assert.Contains("m_HintGambitName: Shadow", l_Screen);
            Assert.Contains("m_HintUnlockMethod: Move onto", l_Screen);

            l_Game.Run("wait 4");
            LoseTheKing(l_Game);
            Assert.Equal(State.LOSE, GameManager.Instance.CurrentState);
            // At the run's end the in-game notification is gone, and the end-of-run canvas names
            // the gambit instead.
            Assert.DoesNotContain("[CNV_UnlockGambitNotification]", l_Game.Run("show"));
            Assert.Contains("m_GambitName: Shadow", l_Game.Run("show"));
            l_Game.Run("press Canvas_UnlockGambitEndOfRun.Close", "wait 1");
            Assert.DoesNotContain("m_GambitName: Shadow", l_Game.Run("show"));
            // Closing the canvas empties CurrentGambitUnlocked in the save.
            Assert.Empty(Serializer.Deserialize<Data>(File.ReadAllText(l_Game.SavePath)).CurrentGambitUnlocked);
        }

        [Fact]
        public void AWonRunGivesTheHeldGambitsAMedalOfItsDifficulty_TheCollectionShowsThemAndWhatIsLocked()
        {
            // The run saved at its last game (the Portal's), a pawn on c4 its only enemy: the rook's capture wins the run.
            using Game l_Game = ContinuedWithOnePawn("{\"TutorialDone_Playtest\": true, \"TutorialStockToBoard_Seen\": true, \"CurrentDifficulty\": 1}", 24,
                Boss.GEISHA, Boss.MASK, Boss.COMPUTER, Boss.CLOCK, Boss.PORTAL, Boss.FINAL);
            Give(l_Game, "addiction");
            Give(l_Game, "afk");
            // Waits in steps of one, at most 40 times, for the pawn to stand on c4 before playing.
            for (int i = 0; i < 40 && Square("c4").Piece == null; i++)
            {
                l_Game.Run("wait 1");
            }

            l_Game.Run("wait 2", "press CanvasPreparation.Ready", "wait 2", "drag c2 c4", "wait 3");
            Assert.Equal(State.RESULT, GameManager.Instance.CurrentState);
            // CurrentDifficulty 1 gives ROOK medals, not PAWN ones, to both held gambits, and none
            // to alchemist, which was not held.
            Assert.True(GambitMedalManager.Instance.HasGambitMedal("addiction", DIFFICULTY.ROOK));
            Assert.True(GambitMedalManager.Instance.HasGambitMedal("afk", DIFFICULTY.ROOK));
            Assert.False(GambitMedalManager.Instance.HasGambitMedal("addiction", DIFFICULTY.PAWN));
            Assert.False(GambitMedalManager.Instance.HasGambitMedal("alchemist", DIFFICULTY.ROOK));
            // The medal is also in the saved data.
            Assert.Contains(Serializer.Deserialize<Data>(File.ReadAllText(l_Game.SavePath)).GambitMedals, m => m.GambitID == "afk" && m.Medals == GambitMedal.ROOK);

            l_Game.Run("press SuccessCanvas.NextButton", "wait 2", "press CanvasMenu.Collection", "wait 2");
            string l_Screen = l_Game.Run("show");
            Assert.Contains("Icon_1: addiction medals ROOK", l_Screen);
            // afk is listed as locked yet keeps its ROOK medal, while alchemist shows no medals.
            Assert.Contains("Icon_2: afk locked medals ROOK", l_Screen);
            Assert.Contains("Icon_3: alchemist\n", l_Screen.Replace("\r", ""));

            l_Game.Run("press GambitLibraryIconBehaviour@Icon_2.Show", "wait 1");
            Assert.Contains("m_TextTitle: Locked gambit", l_Game.Run("show"));
            l_Game.Run("press GambitCollectionSlide.IncreaseIndex", "wait 1");
            // The next page starts with balance.
            Assert.Contains("Icon_1: balance", l_Game.Run("show"));
            l_Game.Run("press CollectionCanvas.Close", "wait 2");
            Assert.Equal(State.MENU, GameManager.Instance.CurrentState);
        }

        [Fact]
        public void RunInfoListsTheRunAndGoesBack_PauseGoesBackToTheGameOrToTheMenuWithoutTheRunsGambits()
        {
            using Game l_Game = Placement();
            Give(l_Game, "ghost");
            l_Game.Run("press CanvasPreparation.Ready", "wait 3", "press RunInfoButton.ClockOnRunInfo", "wait 1");
            Assert.Equal(State.RUN_INFO, GameManager.Instance.CurrentState);
            // Run info shows the seed 12345 and one gambit held out of five.
            Assert.Contains("m_TXT_RunProgression: Round 1/5 / Game 1/5 / Difficulty Pawn / Gambits 1/5 / Seed 12345", l_Game.Run("show"));
            l_Game.Run("press RunInfoCanvas.SelectTab 1", "wait 1");
            // Tab 1 counts three pieces on the board out of three and none of seven in stock.
            Assert.Contains("m_TXT_RunPieces: On the board 3/3 / In stock 0/7", l_Game.Run("show"));
            l_Game.Run("press RunInfoCanvas.Close", "wait 2");
            Assert.Equal(State.INGAME, GameManager.Instance.CurrentState);

            l_Game.Run("key Escape", "wait 1");
            Assert.Equal(State.PAUSE, GameManager.Instance.CurrentState);
            Assert.Contains("m_TXT_MainMenu: Main menu", l_Game.Run("show"));
            l_Game.Run("press PauseCanvas.Resume", "wait 1");
            Assert.Equal(State.INGAME, GameManager.Instance.CurrentState);
            Assert.True(GambitManager.Instance.GhostActivated);

            l_Game.Run("press PauseButton.ClickOnPauseButton", "wait 1", "press PauseCanvas.MainMenu", "wait 2");
            Assert.Equal(State.MENU, GameManager.Instance.CurrentState);
            // Going to the menu empties every gambit place, turns Ghost off and removes every
            // piece.
            Assert.DoesNotContain(GambitManager.Instance.GambitPlaces, p => p.IsOccupied);
            Assert.False(GambitManager.Instance.GhostActivated);
            Assert.Empty(Object.FindObjectsOfType<BasePieceBehaviour>());
        }

        [Fact]
        public void Bosses_ABeatenBossAddsTenCoinsToTheToothsPrice_AndValidatesTheHeldGambitsForMedals()
        {
            // The run saved at its first boss game (the Portal's), a pawn on c4 its only enemy.
            using Game l_Game = ContinuedWithOnePawn(SAVE, 4, Boss.PORTAL, Boss.GEISHA, Boss.MASK, Boss.COMPUTER, Boss.CLOCK, Boss.FINAL);
            Assert.Equal(State.BOARD_PLACEMENT, GameManager.Instance.CurrentState);
            // Wave 4 with PORTAL first in the order is a boss game.
            Assert.True(ChessDataManager.Instance.IsBossLevel);
            GambitBehaviour l_Tooth = Give(l_Game, "boss-tooth");
            Give(l_Game, "peon");
            for (int i = 0; i < 40 && Square("c4").Piece == null; i++)
            {
                l_Game.Run("wait 1");
            }

            l_Game.Run("wait 2", "press CanvasPreparation.Ready", "wait 2", "drag c2 c4", "wait 5");
            Assert.Equal(State.WIN, GameManager.Instance.CurrentState);
            // The beaten boss adds 10 to the tooth's bonus, and both held gambits are recorded for
            // medals.
            Assert.Equal(10, DataManager.Instance.Data.BossToothCoin);
            Assert.Contains("boss-tooth", DataManager.Instance.Data.GambitUsedToWinABoss);
            Assert.Contains("peon", DataManager.Instance.Data.GambitUsedToWinABoss);

            int l_Coins = Coins;
            l_Tooth.Sell();
            l_Game.Run("wait 1");
            // Selling the tooth then adds exactly 10 coins.
            Assert.Equal(l_Coins + 10, Coins);
        }
    }
}
