// Part of the stand-in for the Unity engine: what OnCollisionEnter2D/Exit2D receive about the other object.
namespace UnityEngine
{
    public class Collision2D
    {
        internal Collision2D(Collider2D other)
        {
            Rigidbody2D body = other.Body;
            gameObject = body != null ? body.gameObject : other.gameObject;
        }

        public GameObject gameObject { get; }

        public Transform transform { get { return gameObject.transform; } }
    }
}
