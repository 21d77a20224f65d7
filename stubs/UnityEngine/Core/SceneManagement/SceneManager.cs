// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager (engine not available here): scene loads at the end of the frame, built by the host's SceneBuilder.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Action<int> SceneBuilder;

        public static readonly Dictionary<string, int> BuildIndices = new Dictionary<string, int>();

        private static int s_ActiveIndex;
        private static int s_PendingIndex = -1;

        public static Scene GetActiveScene()
        {
            return new Scene(s_ActiveIndex);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            // There is no range check: any index is queued for the next LoadPending, and a
            // negative index clears a load already queued; Unity logs an error for an index that
            // is not in the build settings.
            s_PendingIndex = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(IndexOf(sceneName));
        }

        internal static string NameOf(int buildIndex)
        {
            foreach (KeyValuePair<string, int> pair in BuildIndices)
            {
                if (pair.Value == buildIndex)
                {
                    return pair.Key;
                }
            }
            return "Scene" + buildIndex;
        }

        private static int IndexOf(string sceneName)
        {
            if (BuildIndices.TryGetValue(sceneName, out int index))
            {
                return index;
            }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            return -1;
        }

        internal static void Reset()
        {
            s_ActiveIndex = 0;
            s_PendingIndex = -1;
        }

        internal static void LoadPending()
        {
            if (s_PendingIndex < 0)
            {
                return;
            }
            int index = s_PendingIndex;
            s_PendingIndex = -1;
            Lifecycle.DestroySceneObjects();
            s_ActiveIndex = index;
            Lifecycle.s_Deferring = true;
            try
            {
                SceneBuilder?.Invoke(index);
            }
            finally
            {
                Lifecycle.ActivateScene();
            }
        }
    }
}
