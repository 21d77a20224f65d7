// Stand-in for Unity's UnityEngine.Application (engine not available here): data paths, version, Quit and log callbacks.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Application, but Quit only sets a flag and raises the quit callbacks
    /// without ending the process, and OpenURL only logs the address.
    /// </summary>
    public static class Application
    {

        public static bool QuitRequested;

        public static event Action quitting;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("CHE_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    path = Path.Combine(home, ".config", "unity3d", "Sytavio", "CHE");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string version { get; set; } = "1.0.0";

        public static int targetFrameRate { get; set; } = -1;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static void Quit()
        {
            QuitRequested = true;
            Lifecycle.SendToAll("OnApplicationQuit");
            quitting?.Invoke();
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }
}
