using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sytavio.Core;
using Xunit;
using Object = UnityEngine.Object;

namespace Sytavio.CHE.Tests
{
    /// <summary>
    /// The gambits' data and prefabs as the start builds them, and the library's choice among them.
    /// </summary>
    public class GambitDataTests
    {
        [Fact]
        public void EveryGambitOfTheLibraryAndEveryLockIsHeldInAPlaceWithItsInfoAndItsEffect()
        {
            using Game l_Game = new Game();
            l_Game.Boot();
            GambitLibrary l_Library = GambitLibrary.Instance;
            Assert.Equal(188, l_Library.GambitsInfo.Count);
            Assert.Equal(l_Library.GambitsInfo.Count, l_Library.Gambits.Count);
            Assert.Equal(l_Library.GambitsInfo.Count, l_Library.GambitsInfo.Select(g => g.ID).Distinct().Count());

            List<GambitBehaviour> l_Prefabs = l_Library.GambitsInfo.Select(g => l_Library.Gambits[l_Library.GambitsInfo.IndexOf(l_Library.GetGambitPerId(g.ID))]).ToList();
            l_Prefabs.AddRange(new[] { l_Library.Lock_1, l_Library.Lock_2, l_Library.Lock_3 });
            string l_Log = Logged(() =>
            {
                foreach (GambitBehaviour l_Prefab in l_Prefabs)
                {
                    GambitPlaceBehaviour l_Place = GambitManager.Instance.GetGambitPlace();
                    l_Place.CurrentGambit = Object.Instantiate(l_Prefab, l_Place.GambitParent);
                    Assert.Equal(l_Prefab.Info.ID, l_Place.CurrentGambit.Info.ID);
                    Assert.NotNull(l_Place.CurrentGambit.GetComponent<BaseGambit>());
                    Assert.NotNull(l_Place.CurrentGambit.GetComponent<GambitStrainExpire>());
                    l_Game.Run("wait 1");
                    foreach (GambitPlaceBehaviour l_Held in GambitManager.Instance.GambitPlaces.Where(p => p.CurrentGambit != null))
                    {
                        Object.Destroy(l_Held.CurrentGambit.gameObject);
                    }

                    l_Game.Run("wait 0.1");
                }
            });

            Assert.DoesNotContain(l_Log.Split("Exception: "), e => e.Contains("Gambit"));
            Assert.DoesNotContain("Should not happen", l_Log);
        }

        [Fact]
        public void TheGachaponOffersOnlyUnlockedGambitsThatAreNotHeld()
        {
            using Game l_Game = new Game();
            l_Game.Boot();
            ChessDataManager.Instance.TutorialDonePlaytest = true;
            GambitLibrary l_Library = GambitLibrary.Instance;
            GambitUnlockManager.Instance.UnlockedGambits = new HashSet<string> { "peon", "bug-catcher", "squirrel", "church", "lich" };
            GambitPlaceBehaviour l_Place = GambitManager.Instance.GetGambitPlace();
            l_Place.CurrentGambit = Object.Instantiate(l_Library.Gambits[l_Library.GambitsInfo.IndexOf(l_Library.GetGambitPerId("peon"))], l_Place.GambitParent);

            for (int i = 0; i < 5; i++)
            {
                List<SO_Gambit> l_Offer = l_Library.GetGambits(Rarity.COMMON, "GACHAPON_COMMON", false);
                Assert.Equal(new[] { "bug-catcher", "church", "squirrel" }, l_Offer.Select(g => g.ID).OrderBy(id => id));
            }
        }

        private static string Logged(Action action)
        {
            TextWriter l_Error = Console.Error;
            StringWriter l_Log = new StringWriter();
            Console.SetError(l_Log);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(l_Error);
            }

            return l_Log.ToString();
        }
    }
}
