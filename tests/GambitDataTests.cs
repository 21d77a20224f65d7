/*
 * Unlocks five gambits and holds peon, then asks five times for a common gachapon offer. Each
 * offer, sorted, must be bug-catcher, church and squirrel, so neither the held peon nor lich is
 * offered.
 */
using System.Collections.Generic;
using System.Linq;
using Sytavio.Core;
using Xunit;
using Object = UnityEngine.Object;

namespace Sytavio.CHE.Tests
{
    /// <summary>
    /// The library's choice among the gambits.
    /// </summary>
    public class GambitDataTests
    {
        [Fact]
        public void TheGachaponOffersOnlyUnlockedGambitsThatAreNotHeld()
        {
            using Game l_Game = new Game();
            l_Game.Boot();
            ChessDataManager.Instance.TutorialDonePlaytest = true;
            GambitLibrary l_Library = GambitLibrary.Instance;
            GambitUnlockManager.Instance.UnlockedGambits = new HashSet<string> { "peon", "bug-catcher", "squirrel", "church", "lich" };
            GambitPlaceBehaviour l_Place = GambitManager.Instance.GetGambitPlace();
            // A gambit is held when its prefab, found at the index of its info in GambitsInfo, is
            // instantiated under the place and set as the place's current gambit.
            l_Place.CurrentGambit = Object.Instantiate(l_Library.Gambits[l_Library.GambitsInfo.IndexOf(l_Library.GetGambitPerId("peon"))], l_Place.GambitParent);

            for (int i = 0; i < 5; i++)
            {
                List<SO_Gambit> l_Offer = l_Library.GetGambits(Rarity.COMMON, "GACHAPON_COMMON", false);
                Assert.Equal(new[] { "bug-catcher", "church", "squirrel" }, l_Offer.Select(g => g.ID).OrderBy(id => id));
            }
        }
    }
}
