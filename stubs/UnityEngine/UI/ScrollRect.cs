// Part of the stand-in for the Unity engine: a scroll view that moves its content by the drag (its own rect is the viewport; no inertia).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;
        Vector2 pointerStart;
        Vector2 contentStart;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public float decelerationRate
        {
            get { return m_DecelerationRate; }
            set { m_DecelerationRate = value; }
        }

        RectTransform viewport { get { return (RectTransform)transform; } }

        Vector2 LocalPointer(PointerEventData eventData)
        {
            return viewport.InverseTransformPoint(Camera.ScreenToWorld(eventData.position));
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            pointerStart = LocalPointer(eventData);
            contentStart = m_Content.anchoredPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            Vector2 moved = LocalPointer(eventData) - pointerStart;
            Vector2 position = m_Content.anchoredPosition;
            if (m_Horizontal)
            {
                position.x = contentStart.x + moved.x;
            }
            if (m_Vertical)
            {
                position.y = contentStart.y + moved.y;
            }
            // The content follows the pointer with no bounds, whereas Unity's default Elastic
            // movement pulls the content back inside the viewport.
            m_Content.anchoredPosition = position;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            pointerStart = contentStart = Vector2.zero;
        }

        void ContentX(out float viewMin, out float viewWidth, out float contentMin, out float contentWidth)
        {
            Rect view = viewport.rect;
            Rect rect = m_Content.rect;
            viewMin = view.x;
            viewWidth = view.width;
            float left = viewport.InverseTransformPoint(m_Content.TransformPoint(new Vector3(rect.x, 0f, 0f))).x;
            float right = viewport.InverseTransformPoint(m_Content.TransformPoint(new Vector3(rect.x + rect.width, 0f, 0f))).x;
            contentMin = left;
            contentWidth = right - left;
        }

        public float horizontalNormalizedPosition
        {
            get
            {
                ContentX(out float viewMin, out float viewWidth, out float contentMin, out float contentWidth);
                if (contentWidth <= viewWidth)
                {
                    return viewMin > contentMin ? 1f : 0f;
                }
                return (viewMin - contentMin) / (contentWidth - viewWidth);
            }
            set
            {
                ContentX(out float viewMin, out float viewWidth, out float contentMin, out float contentWidth);
                float target = viewMin - value * (contentWidth - viewWidth);
                Vector3 shift = m_Content.parent.InverseTransformPoint(viewport.TransformPoint(new Vector3(target - contentMin, 0f, 0f)))
                    - m_Content.parent.InverseTransformPoint(viewport.TransformPoint(Vector3.zero));
                m_Content.anchoredPosition += new Vector2(shift.x, 0f);
            }
        }
    }
}
