/*
 * Checks the bosses by resuming one recorded run. A new run on seed 12345 is played once to board
 * placement and its save text is kept. Each test then edits a copy of that save (the current game,
 * the boss order, the final-boss strain and the enemies of the round's remaining games), boots a
 * new Game on it and continues the run. BossRound also waits until those enemies stand on the
 * board.
 */
using System;
using System.IO;
using System.Linq;
using Sytavio.CHE.Host;
using Sytavio.Core;
using Sytavio.SaveSystem;
using UnityEngine;
using Xunit;

namespace Sytavio.CHE.Tests
{
    public class BossTests
    {
        #region Boss rounds

        /// <summary>
        /// The save of a run started with seed 12345, at its first game: king b1, rook c2, bishop d1.
        /// </summary>
        private static readonly Lazy<string> s_RunSave = new Lazy<string>(() =>
        {
            using Game l_Game = new Game();
            // Lazy plays the slow start of the run once for the whole class; every later Resume
            // only reads the cached text, and the Game that produced it is disposed once the file
            // is read.
            File.WriteAllText(l_Game.SavePath, "{\"TutorialDone_Playtest\": true}");
            l_Game.Boot();
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "type 12345", "press StartRunCanvas.NewRun", "wait 4", "press CanvasPieceSelector.StopWheels", "wait 14");
            return File.ReadAllText(l_Game.SavePath);
        });

        /// <summary>
        /// That run saved at the boss game of its first round (the final boss: of its sixth), this boss first in the run's
        /// order, the boss game's enemies those given ("p c4": a pawn on c4); the run continued from the start run screen,
        /// back at board placement.
        /// </summary>
        private static Game Resume(Boss boss, params string[] enemies)
        {
            // The final boss plays game 29, the last of the sixth round (six rounds of five games,
            // counted from 0); any other boss plays game 4, the last of the first round.
            return Resume(boss, boss == Boss.FINAL ? 29 : 4, enemies);
        }

        /// <summary>
        /// That run saved at this game, the games from there to the round's boss game with the enemies given.
        /// </summary>
        private static Game Resume(Boss boss, int wave, params string[] enemies)
        {
            // A fresh Data is parsed on every call, so edits made for one test never reach the
            // next.
            Data l_Data = Serializer.Deserialize<Data>(s_RunSave.Value);
            l_Data.CurrentWave = wave;
            l_Data.BossOrder = new[] { boss, Boss.GEISHA, Boss.MASK, Boss.PORTAL, Boss.CLOCK, Boss.FINAL };
            l_Data.ActiveStrains[(int)Strain.FINAL_BOSS] = boss == Boss.FINAL;
            // Every game from this one to the end of its round of five gets the same enemies. For
            // wave 3 the bound is (3 / 5 + 1) * 5 = 5, so games 3 and 4 are filled; for 29 the
            // bound is 30, so only game 29 is filled.
            for (int i = wave; i < (wave / 5 + 1) * 5; i++)
            {
                l_Data.Waves[i] = new Waves
                {
                    Pieces = enemies.Select(e => (PieceType)"prnbqk".IndexOf(e[0])).ToArray(),
                    State = enemies.Select(e => PieceState.NONE).ToArray(),
                    Position = enemies.Select(e => new Vector2Int(e[2] - 'a', 5 - (e[3] - '0'))).ToArray(),
                };
            }

            Game l_Game = new Game();
            File.WriteAllText(l_Game.SavePath, Serializer.Serialize(l_Data, typeof(Data)));
            l_Game.Boot();
            // Continue, not NewRun, loads the edited save; the assertion stops any test whose
            // resumed run did not reach board placement.
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "press StartRunCanvas.Continue", "wait 6");
            Assert.Equal(State.BOARD_PLACEMENT, GameManager.Instance.CurrentState);
            return l_Game;
        }

        /// <summary>
        /// The boss game resumed, once the boss has shown itself and its enemies stand on the board.
        /// </summary>
        private static Game BossRound(Boss boss, params string[] enemies)
        {
            return UntilEnemies(Resume(boss, enemies), enemies.Length);
        }

        private static Game UntilEnemies(Game game, int count)
        {
            // Polls one second at a time, at most 40 times, until that many black pieces exist. If
            // they never appear, it still returns after two more seconds, and the test's own
            // assertions decide.
            for (int i = 0; i < 40 && UnityEngine.Object.FindObjectsOfType<BasePieceBehaviour>().Count(p => p.PieceColor == PieceColor.BLACK) < count; i++)
            {
                game.Run("wait 1");
            }

            game.Run("wait 2");
            return game;
        }

        private static TileBehaviour Square(string name) => Host.Board.Square(name);

        private static T Live<T>() where T : BaseBossBehaviour => UnityEngine.Object.FindObjectOfType<T>();

        #endregion

        [Fact]
        public void TheGameAfterTheFourthWinIsTheBossGame_WinningItRaisesTheBossEventAndSeenFlag()
        {
            using Game l_Game = Resume(Boss.PORTAL, 3, "p c4");
            // Resumed at game 3, one game before the boss game, so both games hold a pawn on c4
            // and the rook's capture on c4 wins each of them.
            int l_Wins = 0;
            // Counts the boss-win event; exactly one is expected later, so the ordinary win at
            // game 3 must not raise it.
            BossManager.Instance.onWinPhantom += () => l_Wins++;
            UntilEnemies(l_Game, 1).Run("press CanvasPreparation.Ready", "wait 2", "drag c2 c4", "wait 5", "press WinCanvas.ButtonClick", "wait 3");
            Assert.Null(Live<PortalBossBehaviour>());
            Assert.False(DataManager.Instance.Data.Boss_Portal_Seen);

            l_Game.Run("press ShopCanvas.Next", "wait 1");
            Assert.Equal(State.BOARD_PLACEMENT, GameManager.Instance.CurrentState);
            Assert.Equal(4, ChessDataManager.Instance.CurrentWave);
            Assert.Equal(Boss.PORTAL, BossManager.Instance.GetCurrentBoss());
            Assert.NotNull(Live<PortalBossBehaviour>());
            Assert.True(DataManager.Instance.Data.Boss_Portal_Seen);

            // The boss's camera effect: the camera closes on the boss, then frames the board for the boss game.
            l_Game.Run("wait 4");
            // The third argument is the number of decimal places both values are rounded to before
            // they are compared.
            Assert.Equal(4f, Camera.main.orthographicSize, 2);
            Assert.Equal(3f, Camera.main.transform.position.y, 1);
            UntilEnemies(l_Game, 1);
            Assert.Equal(6.5f, Camera.main.orthographicSize, 2);
            Assert.Equal(0f, Camera.main.transform.position.y, 2);
            Assert.Contains("m_TextBossName: The Portal", l_Game.Run("show"));

            l_Game.Run("press CanvasPreparation.Ready", "wait 2", "drag c2 c4", "wait 5");
            Assert.Equal(State.WIN, GameManager.Instance.CurrentState);
            Assert.Equal(1, l_Wins);
            Assert.Null(Live<PortalBossBehaviour>());

            l_Game.Run("press WinCanvas.ButtonClick", "wait 3");
            Assert.True(Serializer.Deserialize<Data>(File.ReadAllText(l_Game.SavePath)).Boss_Portal_Seen);
        }

        #region Powers

        [Fact]
        public void Computer_ShufflesThePlayersPiecesAmongTheirTilesBeforeTheGame()
        {
            using Game l_Game = Resume(Boss.COMPUTER, "p c4");
            string[] l_Squares = { "b1", "c2", "d1" };
            // The pieces are kept rather than the squares, because the shuffle may move each piece
            // to another of the three squares.
            BasePieceBehaviour[] l_Pieces = l_Squares.Select(s => Square(s).Piece).ToArray();
            for (int i = 0; i < 40 && SelectionManager.Instance.CanMove; i++)
            {
                l_Game.Run("wait 0.5");
            }

            l_Game.Run("wait 2");
            Assert.False(SelectionManager.Instance.CanMove);
            // Each piece is more than one unit away from its own tile, so the shuffle is still
            // under way.
            Assert.All(l_Pieces, p => Assert.True(Vector3.Distance(p.transform.position, p.CurrentTile.transform.position) > 1f));

            l_Game.Run("wait 4");
            Assert.True(SelectionManager.Instance.CanMove);
            // Afterwards every recorded piece stands on one of the same three squares, and each
            // square's piece names that square as its tile.
            Assert.All(l_Pieces, p => Assert.Contains(p, l_Squares.Select(s => Square(s).Piece)));
            foreach (string l_Square in l_Squares)
            {
                Assert.Same(Square(l_Square), Square(l_Square).Piece.CurrentTile);
                Assert.Equal(Square(l_Square).transform.position.x, Square(l_Square).Piece.transform.position.x, 3);
            }
        }

        [Fact]
        public void Geisha_HidesTheEnemyPiecesBehindFansUntilTheGameStarts()
        {
            using Game l_Game = BossRound(Boss.GEISHA, "p c4", "n a4");
            GameObject[] l_Fans = { SceneWiring.Get<GameObject>(Square("c4").Piece, "m_GeishaFan"), SceneWiring.Get<GameObject>(Square("a4").Piece, "m_GeishaFan") };
            GameObject l_PlayerFan = SceneWiring.Get<GameObject>(Square("c2").Piece, "m_GeishaFan");
            Assert.All(l_Fans, f => Assert.True(f.activeInHierarchy));

            l_Game.Run("press CanvasPreparation.Ready", "wait 3");
            // Compared with == because Unity's Object equality counts a destroyed object as null;
            // the rook on c2 keeps its fan.
            Assert.All(l_Fans, f => Assert.True(f == null));
            Assert.True(l_PlayerFan != null);
        }

        [Fact]
        public void Mask_ChangesColourEachEnemyTurn_AndACaptureOnATileOfItsColourCrumblesIt()
        {
            using Game l_Game = BossRound(Boss.MASK, "p a4", "p c4", "p e4");
            MaskBossBehaviour l_Mask = Live<MaskBossBehaviour>();
            Assert.Equal(MASK_COLOR.WHITE, l_Mask.CurrentMaskColor);

            l_Game.Run("press CanvasPreparation.Ready", "wait 2", "drag c2 c4", "wait 4");
            Assert.True(Square("c4").IsShaking);
            Assert.Equal(MASK_COLOR.BLACK, l_Mask.CurrentMaskColor);
            Assert.Equal(MASK_COLOR.BLACK, DataManager.Instance.Data.BossMaskColor);

            // The enemy's turn may have moved one of the outer pawns, so the target is a4 if it
            // still holds a piece and e4 otherwise.
            string l_Target = Square("a4").Piece != null ? "a4" : "e4";
            l_Game.Run("drag c4 " + l_Target, "wait 1");
            Assert.Equal(PieceColor.WHITE, Square(l_Target).Piece.PieceColor);
            Assert.False(Square(l_Target).IsShaking);
        }

        [Fact]
        public void Portal_ChainsTheStock_NoPieceComesOutOfItDuringTheGame()
        {
            using Game l_Game = BossRound(Boss.PORTAL, "p c4", "p a4");
            // stock1 is the first stock place, index 0 of the stock's pieces; the bishop goes
            // there during placement, before the chains appear.
            l_Game.Run("drag d1 stock1", "wait 1");
            BasePieceBehaviour l_Bishop = StockManager.Instance.Pieces[0];
            Assert.NotNull(l_Bishop);

            l_Game.Run("press CanvasPreparation.Ready", "wait 2");
            Assert.True(SceneWiring.Get<GameObject>(StockManager.Instance, "m_Chains").activeSelf);
            l_Game.Run("drag stock1 d1", "wait 1");
            Assert.Null(Square("d1").Piece);
            Assert.Same(l_Bishop, StockManager.Instance.Pieces[0]);
            Assert.True(l_Bishop.InStock);
        }

        [Fact]
        public void Clock_PutsEnemyPiecesInStasis_WhichCannotBeCaptured()
        {
            using Game l_Game = BossRound(Boss.CLOCK, "p c4", "p a4");
            l_Game.Run("wait 5");
            Assert.True(Square("c4").Piece.EnemyAbilityModifier.IsClock);
            Assert.True(Square("a4").Piece.EnemyAbilityModifier.IsClock);
            Assert.Equal(2, ChessDataManager.Instance.ClockPieces.Length);

            l_Game.Run("press CanvasPreparation.Ready", "wait 2", "drag c2 c4", "wait 2");
            // The capture is refused: the rook stays on c2 and the black pawn stays on c4.
            Assert.Equal(PieceColor.WHITE, Square("c2").Piece.PieceColor);
            Assert.Equal(PieceColor.BLACK, Square("c4").Piece.PieceColor);
        }

        [Fact]
        public void Deer_CursesFiveTilesOfTheBoard()
        {
            using Game l_Game = BossRound(Boss.DEER, "p c4");
            TileBehaviour[,] l_Board = BoardManager.Instance.Board;
            // Null board entries are skipped before the cursed tiles are counted.
            Assert.Equal(5, l_Board.Cast<TileBehaviour>().Count(t => t != null && t.IsCursed));
            Assert.Contains("%", l_Game.Run("show"));
        }

        [Fact]
        public void Fish_EatsAPieceOfTheStockWhenTheEnemyCaptures()
        {
            using Game l_Game = BossRound(Boss.FISH, "r c5", "p a4");
            l_Game.Run("drag d1 stock1", "wait 1");
            BasePieceBehaviour l_Bishop = StockManager.Instance.Pieces[0];

            // The king steps from b1 to a1, which leaves the rook on c2 open to the black rook on
            // c5 along the c file; that capture eats the bishop in stock place 0.
            l_Game.Run("press CanvasPreparation.Ready", "wait 2", "drag b1 a1", "wait 4");
            Assert.Equal(PieceColor.BLACK, Square("c2").Piece.PieceColor);
            Assert.True(l_Bishop == null);
            Assert.Null(StockManager.Instance.Places[0].Piece);
        }

        [Fact]
        public void Final_EverySecondCaptureStealsThePlayersNextTurn()
        {
            using Game l_Game = BossRound(Boss.FINAL, "p a4", "p c4", "p e4");
            Assert.NotNull(Live<FinalBossBehaviour>());
            int l_EnemyTurns = 0;
            TileBehaviour l_Stolen = null;
            TurnManager.Instance.OnEnemyTurn += () => l_EnemyTurns++;
            SelectionManager.Instance.OnCaptureFinalBoss += t => l_Stolen = t;

            l_Game.Run("press CanvasPreparation.Ready", "wait 2", "drag c2 c4", "wait 4");
            Assert.Equal(1, l_EnemyTurns);
            Assert.Null(l_Stolen);

            string l_Target = Square("a4").Piece != null ? "a4" : "e4";
            l_Game.Run("drag c4 " + l_Target, "wait 6");
            Assert.Same(Square(l_Target), l_Stolen);
            // After the second capture the enemy plays twice, its own turn and the stolen one, so
            // the count goes from 1 to 3, and the skip flag is off again afterwards.
            Assert.Equal(3, l_EnemyTurns);
            Assert.False(TurnManager.Instance.FinalBossSkip);
            Assert.True(DataManager.Instance.Data.Boss_Final_Seen);
        }

        #endregion

        [Fact]
        public void Final_BeatenInTheRunsLastGame_DiesAndRaisesItsAchievement()
        {
            // Cleared first, so that an achievement set by an earlier test cannot make this one
            // pass.
            Steamworks.SteamUserStats.ResetAllStats(true);
            using Game l_Game = BossRound(Boss.FINAL, "p c4");
            l_Game.Run("press CanvasPreparation.Ready", "wait 2", "drag c2 c4", "wait 6");
            Assert.Equal(State.RESULT, GameManager.Instance.CurrentState);
            Steamworks.SteamUserStats.GetAchievement(AchievementManager.ACH_KASPAROV, out bool l_Achieved);
            Assert.True(l_Achieved);
        }
    }
}
