using System;
using System.IO;
using Sytavio.Core;
using Sytavio.CHE.Host;
using UnityEngine;
using Xunit;

namespace Sytavio.CHE.Tests
{
    public class BossScratch
    {
        [Fact]
        public void Scratch()
        {
            TextWriter l_Old = Console.Error;
            using StreamWriter l_Log = new StreamWriter("/tmp/scratch/log.txt");
            Console.SetError(l_Log);
            try
            {
                using Game l_Game = new Game();
                l_Game.Boot();
                foreach (Boss l_Boss in new[] { Boss.COMPUTER, Boss.GEISHA, Boss.MASK, Boss.PORTAL, Boss.CLOCK, Boss.DEER, Boss.FISH, Boss.FINAL })
                {
                    l_Log.WriteLine("===== " + l_Boss);
                    SceneWiring.Set(BossManager.Instance, "m_RunBosses", new[] { l_Boss, l_Boss, l_Boss, l_Boss, l_Boss, l_Boss });
                    GameObject l_B = UnityEngine.Object.Instantiate(Library.Instance.BossPerName[l_Boss], new Vector3(0, 4, 0), Quaternion.identity);
                    l_Game.Run("wait 20");
                    l_Log.WriteLine("--- win");
                    GameManager.Instance.Win();
                    l_Game.Run("wait 8");
                    l_Log.WriteLine("alive after win: " + (l_B != null));
                    l_Log.Flush();
                }
            }
            finally
            {
                Console.SetError(l_Old);
            }
        }
    }
}
