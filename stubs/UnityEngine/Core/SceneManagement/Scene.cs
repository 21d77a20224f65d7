// Stand-in for Unity's UnityEngine.SceneManagement.Scene and LoadSceneMode (engine not available here): the active scene's build index and name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly int m_BuildIndex;

        internal Scene(int buildIndex)
        {
            m_BuildIndex = buildIndex;
        }

        public int buildIndex
        {
            get { return m_BuildIndex; }
        }

        public string name
        {
            get { return SceneManager.NameOf(m_BuildIndex); }
        }
    }
}
