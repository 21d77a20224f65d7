// Stand-in for Unity's UnityEngine.Collider2D (engine not available here): base of the 2D colliders, kept in a registry and tested in world space.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        private static readonly List<Collider2D> s_All = new List<Collider2D>();
        private static int s_NextId;

        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;

        internal readonly int Id;

        protected Collider2D()
        {
            Id = ++s_NextId;
            s_All.Add(this);
        }

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        internal Vector2 WorldCenter()
        {
            Vector3 scaled = Vector3.Scale(new Vector3(m_Offset.x, m_Offset.y, 0f), transform.lossyScale);
            return transform.position + transform.rotation * scaled;
        }

        internal bool IsRotatedQuarter()
        {
            float angle = Mathf.Repeat(transform.rotation.eulerAngles.z, 180f);
            return Mathf.Abs(angle - 90f) < 45f;
        }

        internal abstract Vector2 WorldExtents();

        internal abstract bool ContainsPoint(Vector2 point);

        // Distance along the ray to the first point of this collider, or -1 when missed; 0 when the origin is inside.
        internal abstract float RayDistance(Vector2 origin, Vector2 direction, float maxDistance);

        internal bool IsQueryable()
        {
            if (this == null || !enabled || !gameObject.activeInHierarchy)
            {
                return false;
            }
            Rigidbody2D body = attachedRigidbody;
            return body == null || body.simulated;
        }

        internal static List<Collider2D> Active()
        {
            List<Collider2D> result = new List<Collider2D>();
            for (int i = s_All.Count - 1; i >= 0; i--)
            {
                if (s_All[i] == null)
                {
                    s_All.RemoveAt(i);
                }
            }
            foreach (Collider2D collider in s_All)
            {
                if (collider.IsQueryable())
                {
                    result.Add(collider);
                }
            }
            return result;
        }
    }
}
