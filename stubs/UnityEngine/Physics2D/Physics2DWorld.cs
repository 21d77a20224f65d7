// Stand-in for the physics step of Unity's 2D physics (engine not available here): on each fixed step moves the bodies, pushes dynamic ones
// out of solid colliders, and sends OnTriggerEnter2D / OnCollisionEnter2D to the scripts of both objects when a contact begins.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Physics2DWorld
    {
        /// <summary>
        /// Unity's default 2D material has a bounciness of 0, so fast contacts rebound here where
        /// they would not in Unity.
        /// </summary>
        private const float k_Bounciness = 0.3f;
        private const float k_BounceThreshold = 1f;
        private const float k_Friction = 0.4f;

        private static HashSet<long> s_Contacts = new HashSet<long>();

        private struct Contact
        {
            public Collider2D A;
            public Collider2D B;
            public bool Trigger;
            public Vector2 RelativeVelocity;
        }

        internal static void Step()
        {
            float deltaTime = Time.fixedDeltaTime;
            List<Rigidbody2D> bodies = Rigidbody2D.Simulating();
            foreach (Rigidbody2D body in bodies)
            {
                body.Integrate(deltaTime);
            }
            if (bodies.Count == 0 && s_Contacts.Count == 0)
            {
                return;
            }

            List<Collider2D> colliders = Collider2D.Active();
            Dictionary<Collider2D, Rigidbody2D> owners = new Dictionary<Collider2D, Rigidbody2D>();
            foreach (Collider2D collider in colliders)
            {
                owners[collider] = collider.attachedRigidbody;
            }

            HashSet<long> contacts = new HashSet<long>();
            List<Contact> begun = new List<Contact>();
            foreach (Collider2D a in colliders)
            {
                Rigidbody2D bodyA = owners[a];
                if (bodyA == null)
                {
                    continue;
                }
                foreach (Collider2D b in colliders)
                {
                    Rigidbody2D bodyB = owners[b];
                    // This stub does not filter pairs by layer or by ignored collisions; Unity
                    // skips pairs that its layer collision matrix or Physics2D.IgnoreCollision
                    // rule out.
                    if (b == a || bodyB == bodyA || (bodyB != null && b.Id < a.Id))
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamicA = bodyA.bodyType == RigidbodyType2D.Dynamic;
                    bool dynamicB = bodyB != null && bodyB.bodyType == RigidbodyType2D.Dynamic;
                    if (!trigger && !dynamicA && !dynamicB)
                    {
                        continue;
                    }
                    if (!Overlap(a, b, out Vector2 normal, out float depth))
                    {
                        continue;
                    }
                    Vector2 velocityB = bodyB != null ? bodyB.linearVelocity : Vector2.zero;
                    Vector2 relative = bodyA.linearVelocity - velocityB;
                    if (!trigger)
                    {
                        Resolve(bodyA, dynamicA, bodyB, dynamicB, normal, depth, a is CircleCollider2D || b is CircleCollider2D);
                    }
                    long key = Key(a, b);
                    contacts.Add(key);
                    if (!s_Contacts.Contains(key))
                    {
                        begun.Add(new Contact { A = a, B = b, Trigger = trigger, RelativeVelocity = relative });
                    }
                }
            }
            s_Contacts = contacts;

            // Only Enter messages are sent: a contact that lasts or ends sends nothing here, while
            // Unity also sends the Stay2D and Exit2D trigger and collision messages.
            foreach (Contact contact in begun)
            {
                if (contact.Trigger)
                {
                    SendToBoth(contact.A, "OnTriggerEnter2D", contact.B);
                    SendToBoth(contact.B, "OnTriggerEnter2D", contact.A);
                }
                else
                {
                    SendToBoth(contact.A, "OnCollisionEnter2D", new Collision2D(contact.B, -contact.RelativeVelocity));
                    SendToBoth(contact.B, "OnCollisionEnter2D", new Collision2D(contact.A, contact.RelativeVelocity));
                }
            }
        }

        private static long Key(Collider2D a, Collider2D b)
        {
            return a.Id < b.Id ? ((long)a.Id << 32) | (uint)b.Id : ((long)b.Id << 32) | (uint)a.Id;
        }

        private static void SendToBoth(Collider2D receiver, string message, object argument)
        {
            if (receiver == null)
            {
                return;
            }
            GameObject target = receiver.gameObject;
            ScriptMessages.Send(target, message, argument);
            Rigidbody2D body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != target)
            {
                ScriptMessages.Send(body.gameObject, message, argument);
            }
        }

        // Pushes the dynamic side(s) out along the normal (which points from b to a), removes the closing speed (a little bounce above
        // 1 unit/s, as Unity's bounce threshold) and brakes the sliding speed with Unity's default friction, except for circles, which roll.
        private static void Resolve(Rigidbody2D bodyA, bool dynamicA, Rigidbody2D bodyB, bool dynamicB, Vector2 normal, float depth, bool rolling)
        {
            float inverseMassA = dynamicA ? 1f / bodyA.mass : 0f;
            float inverseMassB = dynamicB ? 1f / bodyB.mass : 0f;
            float inverseMassSum = inverseMassA + inverseMassB;
            if (dynamicA)
            {
                bodyA.transform.position += (Vector3)(normal * (depth * inverseMassA / inverseMassSum));
            }
            if (dynamicB)
            {
                bodyB.transform.position -= (Vector3)(normal * (depth * inverseMassB / inverseMassSum));
            }
            Vector2 velocityB = bodyB != null ? bodyB.linearVelocity : Vector2.zero;
            Vector2 relative = bodyA.linearVelocity - velocityB;
            float closing = Vector2.Dot(relative, normal);
            if (closing >= 0f)
            {
                return;
            }
            float bounciness = closing < -k_BounceThreshold ? k_Bounciness : 0f;
            float impulse = -(1f + bounciness) * closing / inverseMassSum;
            Vector2 change = normal * impulse;
            Vector2 sliding = relative - normal * closing;
            float slidingSpeed = sliding.magnitude;
            if (!rolling && slidingSpeed > 1E-06f)
            {
                change -= sliding / slidingSpeed * Math.Min(slidingSpeed / inverseMassSum, k_Friction * impulse);
            }
            if (dynamicA)
            {
                bodyA.linearVelocity += change * inverseMassA;
            }
            if (dynamicB)
            {
                bodyB.linearVelocity -= change * inverseMassB;
            }
        }

        // True when the shapes overlap; normal points from b towards a, depth is how far a must move along it to separate.
        private static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
        {
            CircleCollider2D circleA = a as CircleCollider2D;
            CircleCollider2D circleB = b as CircleCollider2D;
            if (circleA != null && circleB != null)
            {
                return CircleCircle(circleA.WorldCenter(), circleA.WorldRadius(), circleB.WorldCenter(), circleB.WorldRadius(), a.Id, out normal, out depth);
            }
            if (circleA != null)
            {
                return CircleBox(circleA.WorldCenter(), circleA.WorldRadius(), b.WorldCenter(), b.WorldExtents(), out normal, out depth);
            }
            if (circleB != null)
            {
                bool hit = CircleBox(circleB.WorldCenter(), circleB.WorldRadius(), a.WorldCenter(), a.WorldExtents(), out normal, out depth);
                normal = -normal;
                return hit;
            }
            return BoxBox(a.WorldCenter(), a.WorldExtents(), b.WorldCenter(), b.WorldExtents(), out normal, out depth);
        }

        private static bool CircleCircle(Vector2 centerA, float radiusA, Vector2 centerB, float radiusB, int id, out Vector2 normal, out float depth)
        {
            Vector2 delta = centerA - centerB;
            float distance = delta.magnitude;
            depth = radiusA + radiusB - distance;
            if (depth <= 0f)
            {
                normal = Vector2.zero;
                return false;
            }
            normal = distance > 1E-06f ? delta / distance : Vector2.up;
            if (Math.Abs(normal.x) < 1E-03f)
            {
                // Perfectly stacked circles would balance forever; tip the contact a little so they roll off, as real solvers do.
                normal = new Vector2(id % 2 == 0 ? 0.05f : -0.05f, normal.y).normalized;
            }
            return true;
        }

        private static bool CircleBox(Vector2 center, float radius, Vector2 boxCenter, Vector2 extents, out Vector2 normal, out float depth)
        {
            Vector2 closest = new Vector2(
                Mathf.Clamp(center.x, boxCenter.x - extents.x, boxCenter.x + extents.x),
                Mathf.Clamp(center.y, boxCenter.y - extents.y, boxCenter.y + extents.y));
            Vector2 delta = center - closest;
            if (delta.sqrMagnitude > 1E-12f)
            {
                float distance = delta.magnitude;
                depth = radius - distance;
                normal = depth > 0f ? delta / distance : Vector2.zero;
                return depth > 0f;
            }
            bool hit = BoxBox(center, Vector2.zero, boxCenter, extents, out normal, out depth);
            depth += radius;
            return hit;
        }

        private static bool BoxBox(Vector2 centerA, Vector2 extentsA, Vector2 centerB, Vector2 extentsB, out Vector2 normal, out float depth)
        {
            Vector2 delta = centerA - centerB;
            float overlapX = extentsA.x + extentsB.x - Math.Abs(delta.x);
            float overlapY = extentsA.y + extentsB.y - Math.Abs(delta.y);
            if (overlapX < 0f || overlapY < 0f)
            {
                normal = Vector2.zero;
                depth = 0f;
                return false;
            }
            if (overlapX < overlapY)
            {
                normal = new Vector2(delta.x < 0f ? -1f : 1f, 0f);
                depth = overlapX;
            }
            else
            {
                normal = new Vector2(0f, delta.y < 0f ? -1f : 1f);
                depth = overlapY;
            }
            return true;
        }
    }
}
