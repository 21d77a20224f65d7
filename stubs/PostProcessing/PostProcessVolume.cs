// Stand-in for Unity's PostProcessing PostProcessVolume (package not available here): holds its profile (an empty one made on first
// read if none was set); renders nothing.
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessVolume : MonoBehaviour
    {
        private PostProcessProfile m_Profile;

        public PostProcessProfile profile
        {
            get
            {
                // Unity fills a new profile from sharedProfile; this stub has none and starts
                // empty.
                if (m_Profile == null)
                {
                    m_Profile = new PostProcessProfile();
                }
                return m_Profile;
            }
            set { m_Profile = value; }
        }
    }
}
