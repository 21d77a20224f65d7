/*
 * Runs the startup path through the test host's Game, which owns the save and settings paths and
 * is disposed at the end of each test. The tests cover three cases: a first start, a second Boot
 * on the same Game that reloads values saved in between, and a start on a save that does not
 * parse.
 */
using System.IO;
using Sytavio.Core;
using Sytavio.SaveSystem;
using Xunit;

namespace Sytavio.CHE.Tests
{
    public class BootTests
    {
        [Fact]
        public void FirstStartCreatesTheSaveAndSettingsAndShowsTheMenu_SecondStartReadsThemBack()
        {
            using Game l_Game = new Game();
            l_Game.Boot();

            Assert.Equal(State.MENU, GameManager.Instance.CurrentState);
            string l_Screen = l_Game.Run("show");
            Assert.Contains("State: MENU", l_Screen);
            Assert.Contains("Play", l_Screen);
            Assert.True(File.Exists(l_Game.SavePath));
            Assert.True(File.Exists(l_Game.SettingsPath));
            // The first boot has already cleared the first-launch flag by the time the menu shows.
            Assert.False(DataManager.Instance.SettingData.FirstLaunchOnThisDevice);

            DataManager.Instance.SettingData.MusicVolume = 12;
            DataManager.Instance.Data.WinCounter = 3;
            DataManager.Instance.SaveData(0f);
            // Game time passes after SaveData, then Boot reloads both files.
            l_Game.Run("wait 1");

            l_Game.Boot();
            Assert.Equal(12, DataManager.Instance.SettingData.MusicVolume);
            Assert.Equal(3, DataManager.Instance.Data.WinCounter);
        }

        [Fact]
        public void AnUnreadableSaveIsReplacedByANewOne()
        {
            using Game l_Game = new Game();
            // Written before Boot, so the first read of the save fails to parse.
            File.WriteAllText(l_Game.SavePath, "{ not json");
            l_Game.Boot();

            // The broken text is kept word for word in a ".bak" copy next to the save, and a new
            // save that parses, with no wins, takes its place.
            Assert.Equal(0, DataManager.Instance.Data.WinCounter);
            Assert.NotNull(Serializer.Deserialize<Data>(File.ReadAllText(l_Game.SavePath)));
            Assert.Equal("{ not json", File.ReadAllText(l_Game.SavePath + ".bak"));
        }

        [Fact]
        public void QuitFromTheMenuEndsTheProgram()
        {
            using Game l_Game = new Game();
            l_Game.Boot();

            l_Game.Run("press CanvasMenu.Quit");
            Assert.True(l_Game.Session.HasQuit);
        }
    }
}
