// Part of the stand-in for the Unity engine: a 2D body that the physics step moves by its velocity (and gravity when dynamic).
namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private float m_GravityScale = 1f;
        /// <summary>
        /// Mass is only stored here: Move changes velocity by gravity and drag alone.
        /// </summary>
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_LinearDrag;
        [SerializeField] private bool m_Simulated = true;
        [SerializeField] private bool m_UseFullKinematicContacts;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }

        public RigidbodyType2D bodyType
        {
            get { return m_BodyType; }
            set { m_BodyType = value; }
        }

        public float gravityScale
        {
            get { return m_GravityScale; }
            set { m_GravityScale = value; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        public float drag
        {
            get { return m_LinearDrag; }
            set { m_LinearDrag = value; }
        }

        public bool simulated
        {
            get { return m_Simulated; }
            set { m_Simulated = value; }
        }

        public bool useFullKinematicContacts
        {
            get { return m_UseFullKinematicContacts; }
            set { m_UseFullKinematicContacts = value; }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        internal bool Moves { get { return m_Simulated && !destroyed && go.activeInHierarchy && m_BodyType != RigidbodyType2D.Static; } }

        internal void Move(float dt)
        {
            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                velocity = (velocity + Physics2D.gravity * (m_GravityScale * dt)) * (1f / (1f + dt * m_LinearDrag));
            }
            position += velocity * dt;
            // Angular velocity is never damped here, whereas Unity also slows it by angularDrag.
            if (angularVelocity != 0f)
            {
                transform.Rotate(new Vector3(0f, 0f, angularVelocity * dt), Space.World);
            }
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }
}
