// Stand-in for Unity's UnityEngine.Physics2D (engine not available here): ray and point queries against the enabled 2D colliders, honouring layer masks.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        /// <summary>
        /// The queries here take no depth limits, unlike Unity, whose overloads also take minDepth
        /// and maxDepth to keep hits within a z range.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = Cast(origin, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, distance, layerMask).ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(point, Vector2.zero, 0f, layerMask).collider;
        }

        // All colliders on the ray, nearest first; a zero direction asks for the colliders under the origin (nearest the camera first).
        private static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            List<float> depths = new List<float>();
            bool isPoint = direction.sqrMagnitude < 1E-12f;
            Vector2 unit = direction.normalized;
            // Trigger colliders are never skipped here, while Unity skips them when
            // Physics2D.queriesHitTriggers is off; this stub has no such setting.
            foreach (Collider2D collider in Collider2D.Active())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (isPoint)
                {
                    if (collider.ContainsPoint(origin))
                    {
                        hits.Add(new RaycastHit2D(collider, origin, 0f));
                        depths.Add(collider.transform.position.z);
                    }
                    continue;
                }
                float t = collider.RayDistance(origin, unit, distance);
                if (t >= 0f)
                {
                    hits.Add(new RaycastHit2D(collider, origin + unit * t, t));
                    depths.Add(collider.transform.position.z);
                }
            }
            int[] order = new int[hits.Count];
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = i;
            }
            System.Array.Sort(order, (a, b) =>
            {
                int byDistance = hits[a].distance.CompareTo(hits[b].distance);
                if (byDistance != 0)
                {
                    return byDistance;
                }
                int byDepth = depths[a].CompareTo(depths[b]);
                return byDepth != 0 ? byDepth : a.CompareTo(b);
            });
            List<RaycastHit2D> sorted = new List<RaycastHit2D>(hits.Count);
            foreach (int index in order)
            {
                sorted.Add(hits[index]);
            }
            return sorted;
        }
    }
}
