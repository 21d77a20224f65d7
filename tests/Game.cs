using System;
using System.IO;
using Sytavio.CHE.Host;

namespace Sytavio.CHE.Tests
{
    /// <summary>
    /// The game started as a player starts it, with its save files in a folder of its own.
    /// </summary>
    public sealed class Game : IDisposable
    {
        public string DataPath { get; }
        public Session Session { get; private set; }

        public Game(string dataPath = null)
        {
            // Each Game gets a fresh temp folder unless one is given, so no test sees another's
            // save or settings.
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "che-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            // Environment variables are process-wide: the Game made last decides the path, and
            // disposing any Game clears it.
            Environment.SetEnvironmentVariable("CHE_DATA_PATH", DataPath);
        }

        public string SavePath => Path.Combine(DataPath, "save.json");
        public string SettingsPath => Path.Combine(DataPath, "settings.json");

        /// <summary>
        /// Starts the game and goes through the first scene (its slides, then the choice's button) into the game scene's main menu.
        /// </summary>
        public Game Boot()
        {
            // Boot can run again on the same Game; the new Session starts over the same folder and
            // reads what the last one saved.
            Session = new Session();
            Session.Start();
            // Three slides, then the button that loads the game scene.
            Run("press CanvasTutorialPlaceholder.Next", "press CanvasTutorialPlaceholder.Next", "press CanvasTutorialPlaceholder.Next",
                "press InterfaceManagerTutorial.LoadGameScene", "wait 5");
            return this;
        }

        public string Run(params string[] commands)
        {
            string l_Output = "";
            foreach (string l_Command in commands)
            {
                // Each command's output ends with a newline, and all of them are returned
                // together.
                l_Output += Session.Execute(l_Command) + "\n";
            }

            return l_Output;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("CHE_DATA_PATH", null);
            // A failed delete lets no IOException out of Dispose.
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
