// Stand-in for Unity's UnityEngine.CircleCollider2D (engine not available here): a circle whose radius follows the larger scale axis.
using System;

namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal float WorldRadius()
        {
            Vector3 scale = transform.lossyScale;
            return m_Radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
        }

        internal override Vector2 WorldExtents()
        {
            float r = WorldRadius();
            return new Vector2(r, r);
        }

        internal override bool ContainsPoint(Vector2 point)
        {
            float r = WorldRadius();
            return (point - WorldCenter()).sqrMagnitude <= r * r;
        }

        internal override float RayDistance(Vector2 origin, Vector2 direction, float maxDistance)
        {
            if (ContainsPoint(origin))
            {
                return 0f;
            }
            Vector2 center = WorldCenter();
            float r = WorldRadius();
            Vector2 toOrigin = origin - center;
            // Distances here are in units of the direction vector's length, as the quadratic
            // leaves out its squared length; Unity's Physics2D.Raycast normalizes the direction
            // first.
            float b = Vector2.Dot(toOrigin, direction);
            float c = toOrigin.sqrMagnitude - r * r;
            float discriminant = b * b - c;
            if (b > 0f || discriminant < 0f)
            {
                return -1f;
            }
            float t = -b - (float)Math.Sqrt(discriminant);
            return t > maxDistance ? -1f : t;
        }
    }
}
