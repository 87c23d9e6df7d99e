// Part of the stand-in for the Unity engine: lays its active children out in a row, centred, each at its own width, spacing apart.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : MonoBehaviour
    {
        [SerializeField] private float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        void LateUpdate()
        {
            float width = -m_Spacing;
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.activeSelf && child is RectTransform rt)
                {
                    width += rt.size.x + m_Spacing;
                }
            }
            Rect own = ((RectTransform)transform).rect;
            float x = own.x + (own.width - width) / 2f;
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.activeSelf && child is RectTransform rt)
                {
                    rt.anchoredPosition = new Vector2(x + rt.size.x * rt.pivotValue.x, own.y + own.height / 2f + rt.size.y * (rt.pivotValue.y - 0.5f));
                    x += rt.size.x + m_Spacing;
                }
            }
        }
    }
}
