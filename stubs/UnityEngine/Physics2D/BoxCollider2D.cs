// Stand-in for Unity's UnityEngine.BoxCollider2D (engine not available here): an axis-aligned box scaled by the transform (quarter turns swap its sides).
using System;

namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override Vector2 WorldExtents()
        {
            Vector3 scale = transform.lossyScale;
            Vector2 extents = new Vector2(Math.Abs(m_Size.x * scale.x) / 2f, Math.Abs(m_Size.y * scale.y) / 2f);
            // The box stays axis-aligned here; Unity's box collider turns with the transform's
            // rotation.
            return IsRotatedQuarter() ? new Vector2(extents.y, extents.x) : extents;
        }

        internal override bool ContainsPoint(Vector2 point)
        {
            Vector2 center = WorldCenter();
            Vector2 extents = WorldExtents();
            return Math.Abs(point.x - center.x) <= extents.x && Math.Abs(point.y - center.y) <= extents.y;
        }

        internal override float RayDistance(Vector2 origin, Vector2 direction, float maxDistance)
        {
            if (ContainsPoint(origin))
            {
                return 0f;
            }
            Vector2 center = WorldCenter();
            Vector2 extents = WorldExtents();
            float tMin = 0f;
            float tMax = maxDistance;
            if (!ClipSlab(origin.x, direction.x, center.x - extents.x, center.x + extents.x, ref tMin, ref tMax)
                || !ClipSlab(origin.y, direction.y, center.y - extents.y, center.y + extents.y, ref tMin, ref tMax))
            {
                return -1f;
            }
            return tMin;
        }

        // Narrows [tMin, tMax] to where the ray is between lo and hi on one axis; false when that leaves nothing.
        private static bool ClipSlab(float origin, float direction, float lo, float hi, ref float tMin, ref float tMax)
        {
            if (Math.Abs(direction) < 1E-8f)
            {
                return origin >= lo && origin <= hi;
            }
            float t1 = (lo - origin) / direction;
            float t2 = (hi - origin) / direction;
            tMin = Math.Max(tMin, Math.Min(t1, t2));
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            return tMin <= tMax;
        }
    }
}
