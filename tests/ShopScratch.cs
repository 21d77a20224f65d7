using System;
using System.IO;
using System.Linq;
using Sytavio.Core;
using UnityEngine;
using Xunit;

namespace Sytavio.CHE.Tests
{
    public class ShopScratch
    {
        [Fact]
        public void Pachinko()
        {
            if (Environment.GetEnvironmentVariable("SHOPSCRATCH") == null) return;
            using Game l_Game = new Game();
            File.WriteAllText(l_Game.SavePath, "{\"TutorialDone_Playtest\": true}");
            l_Game.Boot();
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "type 12345", "press StartRunCanvas.NewRun", "wait 4", "press CanvasPieceSelector.StopWheels", "wait 14",
                "press CanvasPreparation.Ready", "wait 2", "press GameManager.Win", "wait 5", "press WinCanvas.ButtonClick", "wait 3");
            l_Game.Run("press TokenToBuy@TokenToBuy_TILE(Clone).OnClick", "wait 2", "press CanvasPachinko.PressLaunch");
            using StreamWriter l_Out = new StreamWriter("/tmp/shopscratch/out.txt");
            PachinkoBehaviour l_P = UnityEngine.Object.FindObjectOfType<PachinkoBehaviour>();
            l_Out.WriteLine("machine " + l_P.transform.position + " scale " + l_P.transform.lossyScale + " container " + l_P.transform.parent.position);
            foreach (Collider2D c in UnityEngine.Object.FindObjectsOfType<Collider2D>().Where(c => c.transform.position.y > 20))
                l_Out.WriteLine(c.name + " " + c.transform.position + " " + c.isTrigger + " " + c.gameObject.activeInHierarchy);
            for (int i = 0; i < 40; i++)
            {
                Rigidbody2D l_Body = UnityEngine.Object.FindObjectsOfType<Rigidbody2D>().FirstOrDefault();
                l_Out.WriteLine(i + " " + (l_Body != null ? l_Body.transform.position + " " + l_Body.linearVelocity + " " + l_Body.bodyType + " " + l_Body.transform.lossyScale : "none") + " " + GameManager.Instance.CurrentState);
                l_Game.Run("wait 0.1");
            }
        }
    }
}
