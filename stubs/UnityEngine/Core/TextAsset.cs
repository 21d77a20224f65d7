// Stand-in for Unity's UnityEngine.TextAsset (engine not available here): a text file loaded from Resources, as text and bytes.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            // Always decoded as UTF-8 with leading U+FEFF characters dropped; Unity also detects
            // UTF-16 and UTF-32 byte order marks.
            get { return Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
