using System.IO;
using System.Linq;
using Sytavio.Core;
using Sytavio.SaveSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sytavio.CHE.Tests
{
    public class TutorialTests
    {
        private static TileBehaviour Square(string name) => Host.Board.Square(name);

        /// <summary>
        /// An empty square gives null rather than throwing, so the asserts can compare against an
        /// absent piece.
        /// </summary>
        private static PieceType? PieceOn(string square) => Square(square).Piece != null ? Square(square).Piece.GetPieceType(true) : (PieceType?)null;

        /// <summary>
        /// The offer is read from the private m_Gambit field of the shop's slot, counted from 0 in
        /// display order.
        /// </summary>
        private static SO_Gambit Offer(int index) => Host.SceneWiring.Get<SO_Gambit>(ShopCanvas.Instance.GambitToBuyInstances[index], "m_Gambit");

        private static Data SavedData(Game game) => Serializer.Deserialize<Data>(File.ReadAllText(game.SavePath));

        private static bool GoShown => TutorialManager.Instance.GoButton.GetComponentInChildren<Selectable>().interactable;

        private static string Sentence => Object.FindObjectOfType<BaseTutorialBehaviourStep>().GetComponentInChildren<TMPro.TMP_Text>().text;

        /// <summary>
        /// The player reads the sentence on screen and presses the step's next button, as many times.
        /// </summary>
        private static void Next(Game game, string step, int times)
        {
            for (int i = 0; i < times; i++)
            {
                game.Run("press " + step + ".Next", "wait 2.1");
            }
        }

        /// <summary>
        /// The promotion button that turns the pawn into that piece, as "press ButtonPromotion#N" counts them.
        /// </summary>
        private static string Promotion(PieceType type)
        {
            // Only active buttons count, so the number matches the buttons on screen. If the queen
            // is the third of them, this gives "press ButtonPromotion#3.OnClick"; a missing type
            // gives "#0".
            ButtonPromotion[] l_Buttons = Object.FindObjectsOfType<ButtonPromotion>().Where(b => b.isActiveAndEnabled).ToArray();
            return "press ButtonPromotion#" + (System.Array.FindIndex(l_Buttons, b => Host.SceneWiring.Get<PieceType>(b, "m_PieceType") == type) + 1) + ".OnClick";
        }

        [Fact]
        public void TheFirstRunTeachesTwoGamesAndTheShop_SavesTheTutorialDone_AndTheNextShopOffersItsTwoGambits()
        {
            using Game l_Game = new Game().Boot();
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "press StartRunCanvas.NewRun", "wait 4", "press CanvasPieceSelector.StopWheels", "wait 14");

            // First game: three pawns against the two of the first tutorial wave; GO shows once the steps are read.
            Assert.Equal(State.BOARD_PLACEMENT, GameManager.Instance.CurrentState);
            // The tutorial canvas shows on the first run only because no save marks the tutorial
            // done yet.
            Assert.True(TutorialManager.Instance.CanvasTutorial.activeSelf);
            Assert.Equal((PieceType.PAWN, PieceColor.BLACK), (Square("b5").Piece.GetPieceType(true), Square("d5").Piece.PieceColor));
            // GO stays disabled until all four placement steps are read, then shows half a second
            // after the last one.
            Assert.False(GoShown);
            Next(l_Game, "TutorialStepBehaviour", 4);
            l_Game.Run("wait 0.5");
            Assert.True(GoShown);
            l_Game.Run("press CanvasPreparation.Ready", "wait 2");
            Next(l_Game, "TutorialStepBehaviour", 2);

            // Only the highlighted square takes a move; the enemy answers by threatening the pawn, which captures it.
            l_Game.Run("drag b1 b2", "wait 1");
            Assert.Equal((PieceType?)PieceType.PAWN, PieceOn("b1"));
            l_Game.Run("drag c2 c3", "wait 3");
            // The enemy's answer may threaten either b4 or d4. The test follows whichever side
            // holds the piece, and the queen later captures on the other side.
            string l_Side = PieceOn("b4") != null ? "b" : "d";
            string l_Other = l_Side == "b" ? "d" : "b";
            // Only the highlighted square accepts the capture, so the move must go to that side.
            Assert.True(Square(l_Side + "4").IsTutorial);
            l_Game.Run("drag c3 " + l_Side + "4", "wait 3");
            Next(l_Game, "TutorialStepBehaviour", 2);
            l_Game.Run("drag " + l_Side + "4 " + l_Side + "5", "wait 3");

            // The first promotion has to be a queen: another choice is refused, and the step says so.
            Assert.Equal(State.PROMOTION, GameManager.Instance.CurrentState);
            // Choosing a rook leaves the pawn unpromoted and keeps the game in the promotion
            // state.
            l_Game.Run(Promotion(PieceType.ROOK), "wait 1");
            Assert.Equal((PieceType?)PieceType.PAWN, PieceOn(l_Side + "5"));
            Assert.StartsWith("Not this one!", Sentence);
            l_Game.Run(Promotion(PieceType.QUEEN), "wait 4");
            Assert.Equal((PieceType?)PieceType.QUEEN, PieceOn(l_Side + "5"));
            Next(l_Game, "TutorialStepBehaviour", 2);
            l_Game.Run("drag " + l_Side + "5 " + l_Other + "3", "wait 6");
            Assert.Equal(State.WIN, GameManager.Instance.CurrentState);

            // The shop: the Thunder gambit in the first place, bought; then the tokens, the upgrade, and out.
            l_Game.Run("press WinCanvas.ButtonClick", "wait 6");
            Assert.Equal("thunder_name", Offer(0).GambitName);
            Next(l_Game, "TutorialShopBehaviour", 1);
            l_Game.Run("press GambitToBuy#1.OnClick", "wait 2.1");
            Assert.Equal("thunder_name", DataManager.Instance.Data.CurrentGambits[0]);
            // A disabled control makes Run return "not interactable", so the shop cannot be left
            // until its eight remaining steps are read.
            Assert.StartsWith("not interactable", l_Game.Run("press ShopCanvas.Next"));
            Next(l_Game, "TutorialShopBehaviour", 8);
            l_Game.Run("press ShopCanvas.Next", "wait 10");

            // Second game: GO waits for a piece on the highlighted square; a pawn's capture makes the enemy skip its turn.
            Assert.True(ChessDataManager.Instance.ShopTutorialDone);
            Next(l_Game, "TutorialStepBehaviour_2", 1);
            Assert.True(Square("a2").IsTutorial);
            l_Game.Run("drag b1 b2", "wait 1");
            Assert.Equal((PieceType?)PieceType.PAWN, PieceOn("b2"));
            // Moving a pawn to a square other than the highlighted one keeps GO disabled.
            Assert.False(GoShown);
            Assert.StartsWith("not interactable", l_Game.Run("press CanvasPreparation.Ready"));
            l_Game.Run("drag b2 a2", "wait 1");
            Assert.True(GoShown);
            l_Game.Run("press CanvasPreparation.Ready", "wait 2");
            Next(l_Game, "TutorialStepBehaviour_2", 1);
            Assert.True(Square("b3").IsTutorial);
            l_Game.Run("drag a2 b3", "wait 3");
            Assert.StartsWith("The enemy skipped its turn!", Sentence);
            Next(l_Game, "TutorialStepBehaviour_2", 4);

            // Once the last step is read, the tutorial canvas closes and the wait button is
            // enabled again.
            Assert.False(TutorialManager.Instance.CanvasTutorial.activeSelf);
            Assert.True(TutorialManager.Instance.WaitButton.GetComponentInChildren<Selectable>().interactable);
            Data l_Saved = SavedData(l_Game);
            Assert.True(l_Saved.TutorialDone_Playtest);
            Assert.False(l_Saved.SecondShopDone);
            Assert.Equal("P_W", l_Saved.PiecesOnBoard[33]);

            // The game goes on to a win; the next shop offers the second tutorial gambits, once.
            l_Game.Run("drag b3 b4", "wait 4", "drag c2 d3", "wait 6", "press WinCanvas.ButtonClick", "wait 6");
            Assert.Equal(State.SHOP, GameManager.Instance.CurrentState);
            // The second shop has no tutorial step; it only offers the two gambits.
            Assert.Null(Object.FindObjectOfType<BaseTutorialBehaviourStep>());
            Assert.Equal(new[] { TutorialManager.Instance.SecondTutorialShopGambit1, TutorialManager.Instance.SecondTutorialShopGambit2 },
                new[] { Offer(0), Offer(1) });
            // The second shop is marked done in the save as soon as it is offered, so it is not
            // offered again.
            Assert.True(SavedData(l_Game).SecondShopDone);
        }

        [Fact]
        public void AfterTheTutorial_RoomOnTheBoardAndAPieceInTheStockOpenTheStockToBoardStepOnce()
        {
            using Game l_Game = new Game();
            // The save is written before Boot so the game starts with the tutorial done. Every
            // other field keeps its default.
            File.WriteAllText(l_Game.SavePath, "{\"TutorialDone_Playtest\": true}");
            l_Game.Boot();
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "type 12345", "press StartRunCanvas.NewRun", "wait 4", "press CanvasPieceSelector.StopWheels", "wait 14");

            // Shown on the player's turn, not at the start of the game; the pieces wait until it is read.
            l_Game.Run("drag b1 stock1", "wait 1", "press CanvasPreparation.Ready", "wait 2");
            Assert.Null(Object.FindObjectOfType<TutorialStockToBoard>());
            l_Game.Run("drag c2 e2", "wait 4");
            Assert.NotNull(Object.FindObjectOfType<TutorialStockToBoard>());
            // Pieces stay locked while the step is on screen.
            Assert.False(SelectionManager.Instance.CanMove);

            Next(l_Game, "TutorialStockToBoard", 2);
            Assert.True(SelectionManager.Instance.CanMove);
            Assert.False(TutorialManager.Instance.CanvasTutorial.activeSelf);

            // Seen: saved with the run on the next turn, and not shown again.
            l_Game.Run("drag e2 e3", "wait 4");
            Assert.Null(Object.FindObjectOfType<TutorialStockToBoard>());
            // The seen flag reaches the save file only after the next turn.
            Assert.True(SavedData(l_Game).TutorialStockToBoard_Seen);
        }
    }
}
