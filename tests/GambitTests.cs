using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Sytavio.Core;
using Xunit;
using Object = UnityEngine.Object;

namespace Sytavio.CHE.Tests
{
    public class GambitTests
    {
        private const string SAVE = "{\"TutorialDone_Playtest\": true}";

        /// <summary>
        /// The game started on a save whose tutorial is done, a run started on seed 12345 (king b1, rook c2, bishop d1
        /// against pawns a4 and d4) and its board ready for placement.
        /// </summary>
        private static Game Placement(string save = SAVE)
        {
            Game l_Game = new Game();
            File.WriteAllText(l_Game.SavePath, save);
            l_Game.Boot();
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "type 12345", "press StartRunCanvas.NewRun", "wait 4", "press CanvasPieceSelector.StopWheels", "wait 14");
            Assert.Equal(State.BOARD_PLACEMENT, GameManager.Instance.CurrentState);
            return l_Game;
        }

        /// <summary>
        /// A gambit put in the first free place, as the shop does when it is bought.
        /// </summary>
        private static GambitBehaviour Give(Game game, string id)
        {
            GambitLibrary l_Library = GambitLibrary.Instance;
            GambitPlaceBehaviour l_Place = GambitManager.Instance.GetGambitPlace();
            GambitBehaviour l_Gambit = Object.Instantiate(l_Library.Gambits[l_Library.GambitsInfo.IndexOf(l_Library.GetGambitPerId(id))], l_Place.GambitParent);
            l_Place.CurrentGambit = l_Gambit;
            game.Run("wait 1");
            return l_Gambit;
        }

        private static TileBehaviour Square(string name) => Host.Board.Square(name);

        private static int Coins => ChessDataManager.Instance.Coins;

        private static int Stocked(PieceType type) => StockManager.Instance.Pieces.Count(p => p != null && p.GetPieceType(true) == type);

        [Fact]
        public void HeldGambitsChangeTheRulesAndShowListsThem_ASoldOneStopsAndPaysItsPrice()
        {
            using Game l_Game = Placement();
            Give(l_Game, "baron");
            Give(l_Game, "church");
            Assert.Contains("[gambits]\n  1: baron\n  2: church", l_Game.Run("show").Replace("\r", ""));

            // Church pays 2 coins a bishop when the game starts; Baron lets the rook step diagonally.
            l_Game.Run("press CanvasPreparation.Ready", "wait 3");
            Assert.Equal(2, Coins);
            l_Game.Run("drag c2 d3", "wait 5");
            Assert.Equal(PieceType.ROOK, Square("d3").Piece.GetPieceType(true));

            GambitBehaviour l_Baron = GambitManager.Instance.GambitPlaces[0].CurrentGambit;
            int l_Price = SellManager.Instance.GetSellPriceGambit(l_Baron.Info);
            l_Baron.Sell();
            l_Game.Run("wait 1");
            Assert.Equal(2 + l_Price, Coins);
            Assert.False(GambitManager.Instance.BaronActivated);
            Assert.DoesNotContain("baron", l_Game.Run("show"));
            l_Game.Run("drag d3 c4", "wait 5");
            Assert.Null(Square("c4").Piece);
            Assert.Equal(PieceType.ROOK, Square("d3").Piece.GetPieceType(true));
        }

        [Fact]
        public void Sweep()
        {
            string l_Filter = Environment.GetEnvironmentVariable("SWEEP");
            if (string.IsNullOrEmpty(l_Filter))
            {
                return;
            }

            TextWriter l_Old = Console.Error;
            using StreamWriter l_Out = new StreamWriter("/tmp/heff-sweep.txt");
            List<string> l_Ids;
            using (Game l_Probe = new Game())
            {
                l_Probe.Boot();
                l_Ids = GambitLibrary.Instance.GambitsInfo.Select(g => g.ID).ToList();
            }

            if (l_Filter != "all")
            {
                l_Ids = l_Ids.Where(i => l_Filter.Split(',').Contains(i)).ToList();
            }

            HashSet<string> l_Baseline = null;
            foreach (string l_Id in new[] { "" }.Concat(l_Ids))
            {
                StringWriter l_Log = new StringWriter();
                Console.SetError(l_Log);
                string l_Stage = "";
                try
                {
                    using Game l_Game = new Game();
                    File.WriteAllText(l_Game.SavePath, "{\"TutorialDone_Playtest\": true}");
                    l_Game.Boot();
                    GambitUnlockManager.Instance.UnlockedGambits.Add(l_Id);
                    l_Game.Run("press CanvasMenu.StartRun", "wait 1", "type 12345", "press StartRunCanvas.NewRun", "wait 4", "press CanvasPieceSelector.StopWheels", "wait 14");
                    l_Stage = "give";
                    GambitBehaviour l_Held = null;
                    if (l_Id != "")
                    {
                        GambitLibrary l_Library = GambitLibrary.Instance;
                        GambitPlaceBehaviour l_Place = GambitManager.Instance.GetGambitPlace();
                        l_Held = Object.Instantiate(l_Library.Gambits[l_Library.GambitsInfo.IndexOf(l_Library.GetGambitPerId(l_Id))], l_Place.GambitParent);
                        l_Place.CurrentGambit = l_Held;
                    }

                    l_Game.Run("wait 1");
                    l_Stage = "ready";
                    l_Game.Run("press CanvasPreparation.Ready", "wait 2");
                    l_Stage = "moves";
                    l_Game.Run("drag c2 c4", "wait 5", "drag c4 d4", "wait 5");
                    l_Stage = "capture";
                    l_Game.Run("drag d4 d3", "wait 5");
                    l_Stage = "wait";
                    l_Game.Run("press WaitManager.Wait", "wait 5");
                    l_Stage = "win";
                    l_Game.Run("drag b1 a2", "wait 8", "press WinCanvas.ButtonClick", "wait 5");
                    l_Stage = "shop";
                    l_Game.Run("press ShopCanvas.Reroll", "wait 2", "press GambitToBuy.OnClick", "wait 2", "press PieceToBuyButton.OnClick", "wait 2", "press ShopCanvas.Next", "wait 8");
                    l_Stage = "game2";
                    l_Game.Run("press CanvasPreparation.Ready", "wait 3", "press WaitManager.Wait", "wait 5");
                    l_Stage = "sell";
                    if (l_Held != null)
                    {
                        l_Held.Sell();
                    }

                    l_Game.Run("wait 3");
                    l_Out.WriteLine("## " + l_Id + " state=" + GameManager.Instance.CurrentState + " coins=" + ChessDataManager.Instance.Coins);
                }
                catch (Exception e)
                {
                    l_Out.WriteLine("## " + l_Id + " THROW at " + l_Stage + ": " + e.GetType().Name + " " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault(s => s.Contains("/src/")));
                }
                finally
                {
                    Console.SetError(l_Old);
                }

                HashSet<string> l_Errors = Errors(l_Log.ToString());
                if (l_Baseline == null)
                {
                    l_Baseline = l_Errors;
                    l_Out.WriteLine("baseline: " + string.Join("\n   ", l_Errors));
                }
                else
                {
                    foreach (string l_Error in l_Errors.Where(e => !l_Baseline.Contains(e)))
                    {
                        l_Out.WriteLine("   " + l_Error);
                    }
                }

                l_Out.Flush();
            }
        }

        private static HashSet<string> Errors(string log)
        {
            HashSet<string> l_Errors = new HashSet<string>();
            string[] l_Lines = log.Split('\n');
            for (int i = 0; i < l_Lines.Length; i++)
            {
                if (l_Lines[i].Contains("Exception") || l_Lines[i].StartsWith("Error"))
                {
                    string l_Frame = l_Lines.Skip(i + 1).Take(8).FirstOrDefault(s => s.Contains("/src/")) ?? "";
                    l_Errors.Add(Regex.Replace(l_Lines[i].Trim(), "^Warning: DOTween: an error inside a tween callback was taken care of: ", "tween: ") + " @" + Regex.Replace(l_Frame.Trim(), "^at ", ""));
                }
            }

            return l_Errors;
        }
    }
}
