// Stand-in for Unity's UnityEngine.Networking.DownloadHandler and DownloadHandlerBuffer (engine not available here): keep the response body.
using System.Text;

namespace UnityEngine.Networking
{
    public abstract class DownloadHandler
    {
        private byte[] m_Data = new byte[0];

        public byte[] data
        {
            get { return m_Data; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_Data); }
        }

        internal void Receive(byte[] body)
        {
            m_Data = body;
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
