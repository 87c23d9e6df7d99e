// Part of the stand-in for the Unity engine: a UI transform; anchoredPosition is the local x/y (no layout engine).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal Vector2 size = new Vector2(100f, 100f);
        internal Vector2 min = new Vector2(0.5f, 0.5f);
        internal Vector2 max = new Vector2(0.5f, 0.5f);
        internal Vector2 pivotValue = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPos.x, localPos.y); }
            set { localPos = new Vector3(value.x, value.y, localPos.z); }
        }

        public Vector2 sizeDelta
        {
            get { return size; }
            set { size = value; }
        }

        public Vector2 anchorMin
        {
            get { return min; }
            set { min = value; }
        }

        public Vector2 anchorMax
        {
            get { return max; }
            set { max = value; }
        }

        public Vector2 pivot
        {
            get { return pivotValue; }
            set { pivotValue = value; }
        }

        public Rect rect
        {
            get
            {
                Vector2 s = size;
                if (parentTr is RectTransform p && (max.x != min.x || max.y != min.y))
                {
                    Vector2 ps = p.rect.size;
                    s += new Vector2(ps.x * (max.x - min.x), ps.y * (max.y - min.y));
                }
                return new Rect(-pivotValue.x * s.x, -pivotValue.y * s.y, s.x, s.y);
            }
        }
    }
}
