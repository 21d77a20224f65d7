// Stand-in for Unity's UnityEngine.RaycastHit2D (engine not available here): what a 2D ray query found; true when it hit.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        private Collider2D m_Collider;

        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
        {
            m_Collider = collider;
            this.point = point;
            this.distance = distance;
        }

        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Collider2D collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.m_Collider != null;
        }
    }
}
