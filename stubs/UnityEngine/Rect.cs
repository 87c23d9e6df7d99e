// Part of the stand-in for the Unity engine: a 2D rectangle.
namespace UnityEngine
{
    public struct Rect
    {
        internal float x;
        internal float y;
        internal float width;
        internal float height;

        internal Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Vector2 size { get { return new Vector2(width, height); } }

        internal bool Contains(Vector2 p)
        {
            // Includes the right and top edges, whereas Unity's Contains leaves out xMax and yMax.
            return p.x >= x && p.x <= x + width && p.y >= y && p.y <= y + height;
        }
    }
}
