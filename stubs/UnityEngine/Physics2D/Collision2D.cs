// Stand-in for Unity's UnityEngine.Collision2D (engine not available here): what OnCollisionEnter2D receives about the other collider.
namespace UnityEngine
{
    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Vector2 relativeVelocity)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider2D collider { get; }
        public Vector2 relativeVelocity { get; }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }
}
