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
                    l_Stage = "sell";
                    if (l_Held != null)
                    {
                        Sytavio.Module.Pooling.ObjectPool l_Pool = new UnityEngine.GameObject("Pool").AddComponent<Sytavio.Module.Pooling.ObjectPool>();
                        Host.SceneWiring.Set(MoneyAnimationManager.Instance, "m_MoneyPool", l_Pool);
                        UnityEngine.GameObject l_Coin = new UnityEngine.GameObject("Coin", typeof(UnityEngine.RectTransform));
                        l_Coin.MarkAsPrefab();
                        l_Coin.AddComponent<TMPro.TextMeshProUGUI>();
                        l_Pool.SetPoolData(l_Coin, 20);
                        l_Game.Run("wait 0.1");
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
