// Part of the stand-in for the Unity engine: 2D colliders (circle and box) in world space, scaled by the transform.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal Rigidbody2D Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null)
                    {
                        return rb.simulated ? rb : null;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The centre is the transform's position with no offset, whereas Unity adds the collider's
        /// offset.
        /// </summary>
        internal Vector2 Center { get { return transform.position; } }

        internal Vector2 Scale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal float WorldRadius { get { return m_Radius * Mathf.Max(Scale.x, Scale.y); } }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal Vector2 HalfExtents { get { return new Vector2(m_Size.x * Scale.x / 2f, m_Size.y * Scale.y / 2f); } }
    }
}
