// Stand-in for Unity's UnityEngine.Rigidbody2D (engine not available here): a body moved by gravity, forces and velocity on each fixed step.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        private const float k_AngularDamping = 0.05f;

        private static readonly List<Rigidbody2D> s_All = new List<Rigidbody2D>();

        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private bool m_Simulated = true;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_GravityScale = 1f;

        private Vector2 m_LinearVelocity;
        private float m_AngularVelocity;
        private Vector2 m_Force;
        private float m_Torque;

        public Rigidbody2D()
        {
            s_All.Add(this);
            EngineLoop.OnFixedStep -= Physics2DWorld.Step;
            EngineLoop.OnFixedStep += Physics2DWorld.Step;
        }

        public RigidbodyType2D bodyType { get { return m_BodyType; } set { m_BodyType = value; } }

        public bool isKinematic
        {
            get { return m_BodyType == RigidbodyType2D.Kinematic; }
            set { m_BodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public bool simulated { get { return m_Simulated; } set { m_Simulated = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public Vector2 linearVelocity { get { return m_LinearVelocity; } set { m_LinearVelocity = value; } }
        public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                m_LinearVelocity += force / m_Mass;
            }
            else
            {
                m_Force += force;
            }
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                // Torque is divided by mass here, not by the moment of inertia that Unity uses, so
                // a spin differs from Unity's unless the inertia happens to equal the mass.
                m_AngularVelocity += torque / m_Mass * Mathf.Rad2Deg;
            }
            else
            {
                m_Torque += torque;
            }
        }

        internal bool IsSimulating()
        {
            return this != null && m_Simulated && gameObject.activeInHierarchy;
        }

        // Integrates one fixed step: gravity and forces change the velocity (dynamic bodies), the velocity moves the transform.
        internal void Integrate(float deltaTime)
        {
            if (m_BodyType == RigidbodyType2D.Static)
            {
                return;
            }
            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                m_LinearVelocity += (Physics2D.gravity * m_GravityScale + m_Force / m_Mass) * deltaTime;
                // As with impulses, the torque is divided by mass and not by the body's inertia as
                // in Unity.
                m_AngularVelocity += m_Torque / m_Mass * Mathf.Rad2Deg * deltaTime;
                m_AngularVelocity *= 1f / (1f + deltaTime * k_AngularDamping);
            }
            m_Force = Vector2.zero;
            m_Torque = 0f;
            if (m_LinearVelocity != Vector2.zero)
            {
                transform.position += (Vector3)(m_LinearVelocity * deltaTime);
            }
            if (m_AngularVelocity != 0f)
            {
                transform.rotation = Quaternion.Euler(0f, 0f, m_AngularVelocity * deltaTime) * transform.rotation;
            }
        }

        internal static List<Rigidbody2D> Simulating()
        {
            s_All.RemoveAll(body => body == null);
            return s_All.FindAll(body => body.IsSimulating());
        }
    }
}
