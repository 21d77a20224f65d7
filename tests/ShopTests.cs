/*
 * Plays the shop phase through Game's scripted commands, where each 'wait' lets the game advance
 * before the next press or assertion. Most tests start from ShopAfterWin: the save file marks the
 * tutorial done, a run seeded with 12345 starts from the menu, and Won plays the first game to a
 * win and into State.SHOP. The tests then press shop buttons and check coins, held gambits, stock
 * pieces, board tiles and the save file. Give places a gambit without buying it. Coins,
 * GambitOffers and PieceOffers read the live managers, while SavedData reads what was written to
 * disk.
 */
using System;
using System.IO;
using System.Linq;
using Sytavio.Core;
using Sytavio.SaveSystem;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Sytavio.CHE.Tests
{
    /// <summary>
    /// The helpers read static singletons such as GameManager.Instance rather than a Game object,
    /// so they inspect whichever game is running; in the Continue tests they are read after the
    /// second Game has booted.
    /// </summary>
    public class ShopTests
    {
        /// <summary>
        /// Without this flag the first run goes through the tutorial steps, which these command
        /// scripts do not answer.
        /// </summary>
        private const string TUTORIAL_DONE = "{\"TutorialDone_Playtest\": true}";

        /// <summary>
        /// A seeded run started from the menu, its first game won and the reward taken: the shop.
        /// </summary>
        private static Game ShopAfterWin()
        {
            Game l_Game = new Game();
            // The save file is written before Boot so the run starts with the tutorial marked
            // done.
            File.WriteAllText(l_Game.SavePath, TUTORIAL_DONE);
            l_Game.Boot();
            // 'type 12345' enters the seed, so the wheel's pieces and the shop's offers repeat
            // from run to run; the fixed numbers below, such as 7 coins and a rook on c2, depend
            // on it.
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "type 12345", "press StartRunCanvas.NewRun", "wait 4",
                "press CanvasPieceSelector.StopWheels", "wait 14");
            return Won(l_Game);
        }

        /// <summary>
        /// From board placement: the game played and won (the rook takes the pawn on a4, then the one come down to d2), then
        /// the win canvas's button.
        /// </summary>
        private static Game Won(Game game)
        {
            // The moves only win with the seeded setup: the rook starts on c2, and an enemy pawn
            // comes down to d2. If the setup or the order of the moves changes, the game is not
            // won and the SHOP check below fails.
            game.Run("press CanvasPreparation.Ready", "wait 2", "drag c2 c4", "wait 5", "drag c4 a4", "wait 5", "drag a4 d4", "wait 5", "drag d4 d2", "wait 5",
                "press WinCanvas.ButtonClick", "wait 3");
            // Checked here so that every caller starts from the shop; it also proves the scripted
            // moves still win.
            Assert.Equal(State.SHOP, GameManager.Instance.CurrentState);
            return game;
        }

        /// <summary>
        /// A gambit the player holds, in the first free place, as a bought one is put there.
        /// </summary>
        private static void Give(Game game, string id)
        {
            GambitLibrary l_Library = GambitLibrary.Instance;
            GambitPlaceBehaviour l_Place = GambitManager.Instance.GetGambitPlace();
            // The id is looked up in GambitsInfo and the prefab at the same index in Gambits is
            // instantiated, so the two lists are read as parallel. Assigning CurrentGambit
            // directly spends no coins.
            l_Place.CurrentGambit = Object.Instantiate(l_Library.Gambits[l_Library.GambitsInfo.IndexOf(l_Library.GetGambitPerId(id))], l_Place.GambitParent);
            // The one-second wait lets the gambit's effects take hold before the caller asserts;
            // the shop card test checks prices right after this.
            game.Run("wait 1");
        }

        private static int Coins => ChessDataManager.Instance.Coins;

        /// <summary>
        /// Data.Gambits holds indices into GambitsInfo; the mapping gives the offers in shop order,
        /// so index 0 is what GambitToBuy#1 sells.
        /// </summary>
        private static SO_Gambit[] GambitOffers => DataManager.Instance.Data.Gambits.Select(i => GambitLibrary.Instance.GambitsInfo[i]).ToArray();

        /// <summary>
        /// Pieces are saved as ints and cast back; PieceOffers[1] is the piece that
        /// PieceToBuyButton#2 sells, since the '#N' counts start at 1.
        /// </summary>
        private static PieceType[] PieceOffers => DataManager.Instance.Data.Pieces.Select(p => (PieceType)p).ToArray();

        /// <summary>
        /// Reads the file back, so it shows only what the game has already saved.
        /// </summary>
        private static Data SavedData(Game game) => Serializer.Deserialize<Data>(File.ReadAllText(game.SavePath));

        private static TileBehaviour Square(string name) => Host.Board.Square(name);

        /// <summary>
        /// Reads the private m_TextPrice field by name through SceneWiring and returns the price as
        /// displayed, for example "$6".
        /// </summary>
        private static string Price(GambitToBuy offer) => Host.SceneWiring.Get<TMPro.TMP_Text>(offer, "m_TextPrice").text;

        [Fact]
        public void AfterAWinTheShopSellsAGambitAPieceAndATile_ARerollChangesTheOfferForItsPrice_AndNextGoesToBoardPlacement()
        {
            using Game l_Game = ShopAfterWin();
            // The seeded first win leaves 7 coins; adding 20 gives 27, the base of the totals
            // expected below.
            Assert.Equal(7, Coins);
            ChessDataManager.Instance.IncreaseCoin(20);
            // Both offers are captured before any press; each later total subtracts their prices
            // from 27.
            SO_Gambit l_Gambit = GambitOffers[0];
            PieceType l_Piece = PieceOffers[1];

            l_Game.Run("press GambitToBuy#1.OnClick", "wait 1");
            Assert.Equal(27 - l_Gambit.PriceCost, Coins);
            // A bought gambit fills the first gambit place.
            Assert.Same(l_Gambit, GambitManager.Instance.GambitPlaces[0].CurrentGambit.Info);

            l_Game.Run("press PieceToBuyButton#2.OnClick", "wait 1");
            Assert.Equal(27 - l_Gambit.PriceCost - Library.Instance.GetPrice(l_Piece), Coins);
            // A bought piece goes to the first stock slot, not to the board.
            Assert.Equal(l_Piece, StockManager.Instance.Pieces[0].GetPieceType(true));
            // The saved sold flags: with gambit #1 and piece #2 bought, only the first and last of
            // the four are set.
            Assert.Equal(new[] { true, false, false, true }, SavedData(l_Game).ShopItemToBuy);

            // A golden tile, put on the board by clicking a square; then the shop again.
            int l_Before = Coins;
            // The tile costs 4 here; l_Before is taken just before the press so the check does not
            // depend on the earlier purchases.
            l_Game.Run("press ModifyingPieceTileToBuy.OnClick", "wait 1");
            Assert.Equal(State.TILE_PLACEMENT, GameManager.Instance.CurrentState);
            // The click on c3 places the tile, after which the game returns to SHOP.
            l_Game.Run("click c3", "wait 4");
            Assert.True(Square("c3").IsGolden);
            Assert.Equal((State.SHOP, l_Before - 4), (GameManager.Instance.CurrentState, Coins));
            // Clicking the placed square brings its tile name into the 'show' output, which the
            // next line checks.
            l_Game.Run("click c3", "wait 1");
            Assert.Contains("m_NameTile: Golden tile", l_Game.Run("show"));

            int l_Rerolls = 0;
            // Subscribed after the purchases, so only the reroll below is counted.
            ChessDataManager.Instance.OnReroll += () => l_Rerolls++;
            SO_Gambit[] l_Offers = GambitOffers;
            l_Before = Coins;
            l_Game.Run("press ShopCanvas.Reroll", "wait 1");
            // One reroll costs 1 coin, raises OnReroll once and sets the saved counter to 1.
            Assert.Equal((l_Before - 1, 1, 1), (Coins, l_Rerolls, DataManager.Instance.Data.ShopReroll));
            // The reroll must replace every gambit offer; none of the earlier ones may remain.
            Assert.Empty(GambitOffers.Intersect(l_Offers));
            // The next reroll is priced at $2, one more than the first.
            Assert.Contains("m_TextRerollPrice: $2", l_Game.Run("show"));
            // Ids are compared because SavedData builds new objects; the offers must be saved
            // exactly as they are shown.
            Assert.Equal(GambitOffers.Select(g => g.ID), SavedData(l_Game).Gambits.Select(i => GambitLibrary.Instance.GambitsInfo[i].ID));

            l_Game.Run("press ShopCanvas.Next", "wait 2");
            Assert.Equal(State.BOARD_PLACEMENT, GameManager.Instance.CurrentState);
            // Leaving the shop saves both the BOARD_PLACEMENT state and the live coin count.
            Assert.Equal((State.BOARD_PLACEMENT, Coins), (SavedData(l_Game).CurrentRunState, SavedData(l_Game).Coins));
        }

        [Fact]
        public void WithoutTheCoinsOrARoomNothingIsBought()
        {
            using Game l_Game = ShopAfterWin();
            // Spends exactly the current count, leaving 0.
            ChessDataManager.Instance.DecreaseCoin(Coins);
            // All four presses run in one script without waits, and each must be refused.
            l_Game.Run("press GambitToBuy#1.OnClick", "press PieceToBuyButton#1.OnClick", "press TokenToBuy#1.OnClick", "press ShopCanvas.Reroll", "wait 1");
            // A refused reroll leaves the ShopReroll counter at 0.
            Assert.Equal((0, State.SHOP, 0), (Coins, GameManager.Instance.CurrentState, DataManager.Instance.Data.ShopReroll));
            Assert.Null(GambitManager.Instance.GambitPlaces[0].CurrentGambit);
            Assert.All(StockManager.Instance.Pieces, p => Assert.Null(p));

            // Five gambits held: no room for a sixth.
            ChessDataManager.Instance.IncreaseCoin(50);
            // The five gambits are placed through Give, so none of the 50 coins are spent.
            foreach (string l_Id in new[] { "addiction", "whip", "caterpillar", "peon", "bug-catcher" })
            {
                Give(l_Game, l_Id);
            }

            // With 50 coins available, the purchase is refused for lack of a free place, so the
            // count stays at 50.
            l_Game.Run("press GambitToBuy#1.OnClick", "wait 1");
            Assert.Equal(50, Coins);
        }

        [Fact]
        public void TheTwentyPercentStrainRaisesEveryPrice_AndTheShopCardTakesThirtyPercentOff()
        {
            using Game l_Game = new Game();
            File.WriteAllText(l_Game.SavePath, TUTORIAL_DONE);
            l_Game.Boot();
            // Set before the run starts so that the Custom difficulty offers the strain buttons.
            DataManager.Instance.Data.AccessToStrain = true;
            // The strain screen comes between NewRun and the piece selector, so this script
            // differs from ShopAfterWin's.
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "type 12345", "press StartRunCanvas.NewRun", "wait 1", "press CanvasDifficulty.Custom", "wait 1",
                "press StrainButton@_2O_PERCENT.OnClick", "press CanvasStrainModifier.Go", "wait 6", "press CanvasPieceSelector.StopWheels", "wait 14");
            Assert.True(StrainManager.Instance.ActivatedStrain[Strain._2O_PERCENT]);
            Won(l_Game);
            ChessDataManager.Instance.IncreaseCoin(50);
            // Offer index 1 is both GambitToBuyInstances[1] and the GambitToBuy#2 bought below.
            int l_Cost = GambitOffers[1].PriceCost;
            // The strained price is the base plus 20%, rounded: a cost of 10 gives 10 +
            // RoundToInt(2.0) = 12.
            int l_Strained = l_Cost + Mathf.RoundToInt(l_Cost * 0.2f);
            Assert.Equal("$" + l_Strained, Price(ShopCanvas.Instance.GambitToBuyInstances[1]));
            // Under the strain the upgrade costs $6.
            Assert.Contains("m_TextUpgradePrice: $6", l_Game.Run("show"));

            // The shop card held: 30% off the price, the strain's 20% still added; the offers show it at once.
            Give(l_Game, "shop-card");
            // Each percentage is rounded on its own: a cost of 10 gives 10 - RoundToInt(3.0) +
            // RoundToInt(2.0) = 9.
            int l_Carded = l_Cost - Mathf.RoundToInt(l_Cost * 0.3f) + Mathf.RoundToInt(l_Cost * 0.2f);
            Assert.Equal("$" + l_Carded, Price(ShopCanvas.Instance.GambitToBuyInstances[1]));
            // Holding the card lowers the upgrade from $6 to $4.
            Assert.Contains("m_TextUpgradePrice: $4", l_Game.Run("show"));
            int l_Before = Coins;
            l_Game.Run("press GambitToBuy#2.OnClick", "wait 1");
            // The coins taken match the carded price that is displayed.
            Assert.Equal(l_Before - l_Carded, Coins);
        }

        [Fact]
        public void HoldingTheRightButtonSellsAPieceOrAGambitForHalfItsPrice_TheMerchantMaskAddsTwo_AndTheLastPieceStays()
        {
            using Game l_Game = ShopAfterWin();
            int l_Before = Coins;

            // A click is not a hold: nothing is sold.
            l_Game.Run("rightclick b1", "wait 1");
            Assert.Equal(PieceType.KING, Square("b1").Piece.GetPieceType(true));
            l_Game.Run("rightclick b1 1", "wait 1");
            Assert.True(Square("b1").Piece == null);
            // Selling the king on b1 brings 2 coins.
            Assert.Equal(l_Before + 2, Coins);

            Give(l_Game, "merchant-mask");
            l_Game.Run("rightclick d1 1", "wait 1");
            Assert.True(Square("d1").Piece == null);
            // The piece on d1 brings 3 / 2, which is 1 by integer division, plus the mask's 2, for
            // a running total of l_Before + 5.
            Assert.Equal(l_Before + 2 + 3 / 2 + 2, Coins);

            l_Game.Run("rightclick gambit1 1", "wait 1");
            Assert.True(GambitManager.Instance.GambitPlaces[0].CurrentGambit == null);
            // The mask sat in place 0; selling it turns the bonus off.
            Assert.False(GambitManager.Instance.MerchantMaskEnable);
            // The mask itself sells for 5 / 2 = 2 with no bonus added.
            Assert.Equal(l_Before + 2 + 3 + 5 / 2, Coins);

            l_Game.Run("rightclick c2 1", "wait 1");
            Assert.Equal(PieceType.ROOK, Square("c2").Piece.GetPieceType(true));
            // The rook on c2 is the last piece, so the hold sells nothing and the coins stay at
            // l_Before + 7.
            Assert.Equal(l_Before + 2 + 3 + 2, Coins);
        }

        [Fact]
        public void LockedOffersStayThroughARerollAndAreRestoredWithTheShopOnContinue()
        {
            using Game l_Game = ShopAfterWin();
            ChessDataManager.Instance.IncreaseCoin(20);
            SO_Gambit[] l_Gambits = GambitOffers;
            PieceType[] l_Pieces = PieceOffers;

            // The locks of the first gambit and of the second piece.
            l_Game.Run("press LockButton#1.Use", "press LockButton#4.Use", "press ShopCanvas.Reroll", "wait 1");
            // ShopLockedGambit holds gambit names, with null for an unlocked place; ?? "" lets it
            // be compared with an array of strings.
            Assert.Equal(new[] { l_Gambits[0].GambitName, "" }, ChessDataManager.Instance.ShopLockedGambit.Select(g => g ?? ""));
            Assert.Same(l_Gambits[0], GambitOffers[0]);
            // The unlocked gambit is replaced while the locked one at index 0 stays.
            Assert.NotSame(l_Gambits[1], GambitOffers[1]);
            Assert.Equal(l_Pieces[1], PieceOffers[1]);
            // The post-reroll snapshot that Continue must restore.
            l_Gambits = GambitOffers;
            l_Pieces = PieceOffers;
            int l_Coins = Coins;

            using Game l_Continued = new Game(l_Game.DataPath);
            l_Continued.Boot();
            l_Continued.Run("press CanvasMenu.StartRun", "wait 1", "press StartRunCanvas.Continue", "wait 8");
            Assert.Equal(State.SHOP, GameManager.Instance.CurrentState);
            Assert.Equal(l_Gambits.Select(g => g.ID), GambitOffers.Select(g => g.ID));
            Assert.Equal(l_Pieces, PieceOffers);
            Assert.Equal(l_Coins, Coins);
            Assert.Equal(l_Gambits[0].GambitName, ChessDataManager.Instance.ShopLockedGambit[0]);
            // The card title shown is the locked gambit's localized name under "gambit"; First
            // takes the first m_Title line in the dump.
            Assert.Equal("m_Title: " + LocalizationManager.Instance.GetTraduction()["gambit"][l_Gambits[0].GambitName],
                l_Continued.Run("show").Split('\n').Select(l => l.Trim()).First(l => l.StartsWith("m_Title")));
        }

        [Fact]
        public void EachTokenOpensItsGame_TheCapsuleGivesAGambit_TheWheelAPiece_AndThePachinkoTheTileItsTokenFellOn()
        {
            using Game l_Game = ShopAfterWin();
            ChessDataManager.Instance.IncreaseCoin(20);

            // Tokens are chosen by object name after '@'; this one costs 5, taking the coins from
            // 27 to 22.
            l_Game.Run("press TokenToBuy@TokenToBuy_GAMBIT(Clone).OnClick", "wait 12");
            Assert.Equal((State.GACHAPON, 22), (GameManager.Instance.CurrentState, Coins));
            // GambitsGachapon holds GambitsInfo indices of the capsule's choices; Choice_2
            // corresponds to index 1.
            SO_Gambit l_Second = GambitLibrary.Instance.GambitsInfo[DataManager.Instance.Data.GambitsGachapon[1]];
            l_Game.Run("press ChoiceBehaviour@Choice_2.RightClick", "wait 3");
            Assert.Equal(State.SHOP, GameManager.Instance.CurrentState);
            Assert.Same(l_Second, GambitManager.Instance.GambitPlaces[0].CurrentGambit.Info);

            l_Game.Run("press TokenToBuy@TokenToBuy_CHESS_PIECE(Clone).OnClick", "wait 4", "press CanvasChessPieceWheel.StopWheels", "wait 3");
            // The chess piece token costs 4, taking the coins from 22 to 18.
            Assert.Equal((State.WHEEL_GAME, 18), (GameManager.Instance.CurrentState, Coins));
            // ChoiceBehaviourChessPiece#3 corresponds to PieceWheel index 2, since the '#N' counts
            // start at 1.
            PieceType l_Piece = (PieceType)DataManager.Instance.Data.PieceWheel[2];
            l_Game.Run("press ChoiceBehaviourChessPiece#3.OnMouseOver", "press ChoiceBehaviourChessPiece#3.RightClick", "wait 2");
            Assert.Equal(State.SHOP, GameManager.Instance.CurrentState);
            Assert.Equal(l_Piece, StockManager.Instance.Pieces[0].GetPieceType(true));

            l_Game.Run("press TokenToBuy@TokenToBuy_TILE(Clone).OnClick", "wait 2", "press CanvasPachinko.PressLaunch", "wait 5");
            Assert.Equal((State.PACHINKO, 14), (GameManager.Instance.CurrentState, Coins));
            // Finds the compartment the token fell into by its playing win particles; Single fails
            // if no compartment, or more than one, is playing them.
            PachinkoComparmentBehaviour l_Caught = Object.FindObjectsOfType<PachinkoComparmentBehaviour>()
                .Single(c => Host.SceneWiring.Get<ParticleSystem>(c, "m_PS_Win").isPlaying);
            SO_Tiles l_Won = Host.SceneWiring.Get<SO_Tiles>(l_Caught, "m_Infos");
            TileType l_Tile = l_Won.TileType;
            // The choice card names the tile that was caught, in its localized form.
            Assert.Equal("m_Title: " + LocalizationManager.Instance.GetTraduction()["tile"][l_Won.TileName],
                l_Game.Run("show").Split('\n').Select(l => l.Trim()).Single(l => l.StartsWith("m_Title")));
            l_Game.Run("press ChoiceBehaviourTile.OnClick", "wait 1", "click c3", "wait 4");
            Assert.Equal(State.SHOP, GameManager.Instance.CurrentState);
            TileBehaviour l_Square = Square("c3");
            // Maps the square's flags to a TileType, checking gold first; a square with no flag
            // gives NULL, which cannot match a caught tile.
            Assert.Equal(l_Tile, l_Square.IsGolden ? TileType.GOLD : l_Square.IsBenediction ? TileType.BENEDICTION : l_Square.IsProtection ? TileType.SHIELD
                : l_Square.IsHunter ? TileType.HUNTER : l_Square.IsPhantom ? TileType.PHANTOM : TileType.NULL);
            // The three bought tokens are marked as sold; the fourth slot is not.
            Assert.Equal(new[] { true, true, true, false }, DataManager.Instance.Data.ShopTokenToBuy);
        }

        [Fact]
        public void ATileClickedOnASpecialTileAsksFirst_NoLetsThePlayerChooseAgain_AndYesReplacesIt()
        {
            using Game l_Game = ShopAfterWin();
            // A golden tile is placed on c3 from the starting 7 coins.
            l_Game.Run("press ModifyingPieceTileToBuy.OnClick", "wait 1", "click c3", "wait 4");
            Assert.True(Square("c3").IsGolden);
            // Built from the same localization table the game uses, so the check does not depend
            // on the language.
            string l_Question = "m_TXT_Question: " + LocalizationManager.Instance.GetTraduction()["shop"]["replace-tile"];

            // A hunter tile on the golden one: asked, and nothing changes on no.
            l_Game.Run("press TileToBuy#4.OnClick", "wait 1", "click c3", "wait 1");
            Assert.Contains(l_Question, l_Game.Run("show"));
            l_Game.Run("press CanvasTileConfirmation.No", "wait 4");
            Assert.DoesNotContain(l_Question, l_Game.Run("show"));
            // Answering no stays in tile placement, so a square can be chosen again.
            Assert.Equal(State.TILE_PLACEMENT, GameManager.Instance.CurrentState);
            Assert.True(Square("c3").IsGolden);

            // The square chosen again: asked again, replaced on yes, then the shop.
            l_Game.Run("click c3", "wait 1");
            Assert.Contains(l_Question, l_Game.Run("show"));
            l_Game.Run("press CanvasTileConfirmation.Yes", "wait 4");
            Assert.True(Square("c3").IsHunter);
            // The golden tile (4) and the hunter tile (3) spend all 7 coins.
            Assert.Equal((State.SHOP, 0), (GameManager.Instance.CurrentState, Coins));
        }

        [Fact]
        public void ATilePlacedFromTheShopOrThePachinkoIsSaved_ContinueKeepsItWithTheCoinsSpent_AndDoesNotReopenThePachinko()
        {
            using Game l_Game = ShopAfterWin();
            // The piece on d1 sells for 1, taking the coins from 7 to 8.
            l_Game.Run("rightclick d1 1", "wait 1");
            Assert.Equal(8, Coins);

            l_Game.Run("press ModifyingPieceTileToBuy.OnClick", "wait 1", "click c3", "wait 4");
            // Placing the tile saves the run at once: the file already holds SHOP and 8 - 4 = 4.
            Assert.Equal((State.SHOP, 4), (SavedData(l_Game).CurrentRunState, SavedData(l_Game).Coins));

            l_Game.Run("press TokenToBuy@TokenToBuy_TILE(Clone).OnClick", "wait 2", "press CanvasPachinko.PressLaunch", "wait 5");
            PachinkoComparmentBehaviour l_Caught = Object.FindObjectsOfType<PachinkoComparmentBehaviour>()
                .Single(c => Host.SceneWiring.Get<ParticleSystem>(c, "m_PS_Win").isPlaying);
            TileType l_Tile = Host.SceneWiring.Get<SO_Tiles>(l_Caught, "m_Infos").TileType;
            l_Game.Run("press ChoiceBehaviourTile.OnClick", "wait 1", "click e3", "wait 4");
            // The pachinko token costs the remaining 4.
            Assert.Equal((State.SHOP, 0), (GameManager.Instance.CurrentState, Coins));

            // Quit and Continue: the shop, not the pachinko again; both tiles on the board, the coins spent.
            using Game l_Continued = new Game(l_Game.DataPath);
            l_Continued.Boot();
            l_Continued.Run("press CanvasMenu.StartRun", "wait 1", "press StartRunCanvas.Continue", "wait 8");
            Assert.Equal((State.SHOP, 0), (GameManager.Instance.CurrentState, Coins));
            Assert.True(Square("c3").IsGolden);
            TileBehaviour l_Square = Square("e3");
            // Uses the same flag-to-TileType mapping as the token test.
            Assert.Equal(l_Tile, l_Square.IsGolden ? TileType.GOLD : l_Square.IsBenediction ? TileType.BENEDICTION : l_Square.IsProtection ? TileType.SHIELD
                : l_Square.IsHunter ? TileType.HUNTER : l_Square.IsPhantom ? TileType.PHANTOM : TileType.NULL);
        }
    }
}
