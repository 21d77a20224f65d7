// Stand-in for Unity's UnityEngine.LineRenderer (engine not available here): holds its points and colours; draws nothing.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[2];
        private Color m_StartColor = Color.white;
        private Color m_EndColor = Color.white;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { System.Array.Resize(ref m_Positions, value); }
        }

        public Color startColor
        {
            get { return m_StartColor; }
            set { m_StartColor = value; }
        }

        public Color endColor
        {
            get { return m_EndColor; }
            set { m_EndColor = value; }
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }

        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, m_Positions, System.Math.Min(positions.Length, m_Positions.Length));
        }
    }
}
