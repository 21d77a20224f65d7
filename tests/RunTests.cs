/*
 * Drives the start of a run: seed entry, the piece wheels, moving pieces between board and stock,
 * and the start run screen's buttons. StartRunScreen boots on a save and opens that screen.
 * ToBoardPlacement starts a new run from it, optionally typing a seed first, and checks that
 * placement was reached. The engine's random numbers are not reseeded here, so repeatable results
 * come from the typed seed.
 */
using System.IO;
using System.Linq;
using Sytavio.Core;
using Sytavio.SaveSystem;
using Xunit;

namespace Sytavio.CHE.Tests
{
    public class RunTests
    {
        /// <summary>
        /// The game started on a save whose tutorial is done, at the start run screen.
        /// </summary>
        private static Game StartRunScreen(string save = "{\"TutorialDone_Playtest\": true}")
        {
            Game l_Game = new Game();
            File.WriteAllText(l_Game.SavePath, save);
            l_Game.Boot();
            l_Game.Run("press CanvasMenu.StartRun", "wait 1");
            return l_Game;
        }

        /// <summary>
        /// From the start run screen, a new run, the wheels stopped, and the board set up for placement.
        /// </summary>
        private static void ToBoardPlacement(Game game, string seed = null)
        {
            // A null seed types nothing before the run starts.
            if (seed != null)
            {
                game.Run("type " + seed);
            }

            // The waits cover the wheels spinning and the board being set up.
            game.Run("press StartRunCanvas.NewRun", "wait 4", "press CanvasPieceSelector.StopWheels", "wait 14");
            Assert.Equal(State.BOARD_PLACEMENT, GameManager.Instance.CurrentState);
        }

        private static TileBehaviour Square(string name) => Host.Board.Square(name);

        private static Data SavedData(Game game) => Serializer.Deserialize<Data>(File.ReadAllText(game.SavePath));

        private static string Waves()
        {
            // Fingerprint of all waves as "piece@position:state" entries, waves joined by " | ",
            // so two runs compare with one string equality.
            return string.Join(" | ", WaveManager.Instance.Waves.Select(w =>
                string.Join(",", w.Pieces.Select((p, i) => p + "@" + w.Position[i] + ":" + w.State[i]))));
        }

        [Fact]
        public void ASeededRunGivesTheSameWavesBossesAndPieces_AndAPieceDraggedFromTheStockLandsAndIsSaved()
        {
            string l_Waves;
            Boss[] l_Bosses;
            PieceType[] l_Pieces;
            // The first run's waves, bosses and pieces are recorded, and that game is disposed
            // before the second boots.
            using (Game l_First = StartRunScreen())
            {
                ToBoardPlacement(l_First, "12345");
                l_Waves = Waves();
                l_Bosses = BossManager.Instance.RunBosses.ToArray();
                l_Pieces = PieceManager.Instance.Pieces.ToArray();
            }

            using Game l_Game = StartRunScreen();
            ToBoardPlacement(l_Game, "12345");
            Assert.Equal(12345u, DataManager.Instance.Data.Seed);
            Assert.Equal(l_Waves, Waves());
            Assert.Equal(l_Bosses, BossManager.Instance.RunBosses);
            Assert.Equal(l_Pieces, PieceManager.Instance.Pieces);
            Waves l_Wave = WaveManager.Instance.Waves[0];
            // Position holds x as the column and y as the row into Board[row, column]; each wave-0
            // enemy must stand on its square with its type.
            for (int i = 0; i < l_Wave.Pieces.Length; i++)
            {
                BasePieceBehaviour l_Enemy = BoardManager.Instance.Board[l_Wave.Position[i].y, l_Wave.Position[i].x].Piece;
                Assert.Equal(PieceColor.BLACK, l_Enemy.PieceColor);
                Assert.Equal(l_Wave.Pieces[i], l_Enemy.GetPieceType(true));
            }

            // b1 holds the first drawn piece.
            BasePieceBehaviour l_Piece = Square("b1").Piece;
            Assert.Equal(l_Pieces[0], l_Piece.GetPieceType(true));
            // "stock1" is the first stock place, index 0.
            l_Game.Run("drag b1 stock1", "wait 1");
            Assert.Null(Square("b1").Piece);
            Assert.Same(l_Piece, StockManager.Instance.Pieces[0]);
            Assert.True(l_Piece.InStock);

            l_Game.Run("drag stock1 a2", "wait 1");
            Assert.Same(l_Piece, Square("a2").Piece);
            Assert.Same(Square("a2"), l_Piece.CurrentTile);
            Assert.False(l_Piece.InStock);
            Assert.Null(StockManager.Instance.Pieces[0]);
            // The piece's transform is moved onto the tile, compared to 3 decimal places.
            Assert.Equal(Square("a2").transform.position.x, l_Piece.transform.position.x, 3);
            Assert.Equal(Square("a2").transform.position.y, l_Piece.transform.position.y, 3);

            l_Game.Run("press CanvasPreparation.Ready", "wait 2");
            Assert.Equal(State.INGAME, GameManager.Instance.CurrentState);

            // The run is saved on the player's turn: after a first move and the enemy's answer.
            l_Game.Run("drag a2 a3", "wait 5");
            Assert.Equal("K_W", SavedData(l_Game).PiecesOnBoard[2 * 8 + 0].Substring(0, 3));
        }

        [Fact]
        public void APieceDroppedWhereItCannotLandGoesBack_PiecesSwapOrMoveWithinTheStock_AndGoWaitsForAPieceOnTheBoard()
        {
            using Game l_Game = StartRunScreen();
            ToBoardPlacement(l_Game, "12345");
            BasePieceBehaviour l_King = Square("b1").Piece;
            BasePieceBehaviour l_Rook = Square("c2").Piece;

            // Not a landing row, outside the board, an enemy piece: nothing moves.
            l_Game.Run("drag b1 b3", "wait 1", "drag b1 7 0", "wait 1", "drag a4 a2", "wait 1");
            Assert.Same(l_King, Square("b1").Piece);
            Assert.Null(Square("b3").Piece);
            Assert.Null(Square("a2").Piece);
            Assert.Equal(PieceColor.BLACK, Square("a4").Piece.PieceColor);
            // The king is snapped back onto b1.
            Assert.Equal(Square("b1").transform.position.x, l_King.transform.position.x, 3);

            // Onto an occupied landing tile: the two pieces swap.
            l_Game.Run("drag b1 c2", "wait 1");
            Assert.Same(l_Rook, Square("b1").Piece);
            Assert.Same(l_King, Square("c2").Piece);
            Assert.Same(Square("b1"), l_Rook.CurrentTile);

            // Into the stock, along the stock, then swapped with a piece on the board.
            l_Game.Run("drag c2 stock2", "wait 1", "drag stock2 stock5", "wait 1");
            Assert.Same(l_King, StockManager.Instance.Places[4].Piece);
            Assert.Same(l_King, StockManager.Instance.Pieces[4]);
            Assert.Null(StockManager.Instance.Pieces[1]);

            // Dropping a stock piece on an occupied board tile swaps the two, sending the rook to
            // stock slot 4.
            l_Game.Run("drag stock5 b1", "wait 1");
            Assert.Same(l_King, Square("b1").Piece);
            Assert.False(l_King.InStock);
            Assert.Same(l_Rook, StockManager.Instance.Pieces[4]);
            Assert.True(l_Rook.InStock);

            // With b1 and d1 both moved to the stock, no white piece is left on the board and
            // Ready is refused.
            l_Game.Run("drag b1 stock1", "wait 1", "drag d1 stock2", "wait 1");
            Assert.StartsWith("not interactable", l_Game.Run("press CanvasPreparation.Ready"));
            Assert.Equal(State.BOARD_PLACEMENT, GameManager.Instance.CurrentState);
        }

        [Fact]
        public void TheBrokenWheelLetsThePlayerPickTheFirstPiece_OtherwiseTheHitButtonsDoNothing()
        {
            using (Game l_Plain = StartRunScreen())
            {
                // Without the bonus, HitIncrease is ignored and seed 12345's first piece stays
                // KING.
                l_Plain.Run("type 12345", "press StartRunCanvas.NewRun", "wait 4", "press CanvasPieceSelector.HitIncrease", "press CanvasPieceSelector.StopWheels", "wait 1");
                Assert.Equal(PieceType.KING, PieceManager.Instance.Pieces[0]);
            }

            using Game l_Game = StartRunScreen("{\"TutorialDone_Playtest\": true, \"ActiveBonus\": [true, false, false, false]}");
            l_Game.Run("type 12345", "press StartRunCanvas.NewRun", "wait 4");
            // Two increases change the first piece to ROOK, which then stands on b1.
            l_Game.Run("press CanvasPieceSelector.HitIncrease", "wait 0.5", "press CanvasPieceSelector.HitIncrease", "wait 0.5");
            l_Game.Run("press CanvasPieceSelector.StopWheels", "wait 14");
            Assert.Equal(PieceType.ROOK, PieceManager.Instance.Pieces[0]);
            Assert.Equal(PieceType.ROOK, Square("b1").Piece.GetPieceType(true));

            // Disposed here so that only one game is live when the next one boots.
            l_Game.Dispose();
            using Game l_Back = StartRunScreen("{\"TutorialDone_Playtest\": true, \"ActiveBonus\": [true, false, false, false]}");
            // No seed is typed; one decrease before stopping leaves KING as the first piece.
            l_Back.Run("press StartRunCanvas.NewRun", "wait 4", "press CanvasPieceSelector.HitDecrease", "wait 1", "press CanvasPieceSelector.StopWheels", "wait 1");
            Assert.Equal(PieceType.KING, PieceManager.Instance.Pieces[0]);
        }

        [Fact]
        public void ASeedThatIsNotANumberStartsNoRun_ContinueIsGreyedOutWithoutOne_AndBackReturnsToTheMenu()
        {
            using Game l_Game = StartRunScreen();
            // "abc" is not a number, so the screen stays on START_RUN and no run is marked in
            // progress.
            l_Game.Run("type abc", "press StartRunCanvas.NewRun", "wait 2");
            Assert.Equal(State.START_RUN, GameManager.Instance.CurrentState);
            Assert.False(DataManager.Instance.Data.RunInProgress);
            // With no run, Continue is not interactable and the label says so.
            Assert.StartsWith("not interactable", l_Game.Run("press StartRunCanvas.Continue"));
            Assert.Contains("m_NoRunInProgress: No run in progress", l_Game.Run("show"));

            // Back returns to the menu.
            l_Game.Run("press StartRunCanvas.Back", "wait 1");
            Assert.Equal(State.MENU, GameManager.Instance.CurrentState);
        }
    }
}
