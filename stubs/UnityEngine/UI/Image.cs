// Part of the stand-in for the Unity engine: a UI image (its sprite, colour and fill amount).
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public override void SetNativeSize()
        {
            if (m_Sprite != null && m_Sprite.pixelSize != Vector2.zero && rectTransform != null)
            {
                rectTransform.sizeDelta = m_Sprite.pixelSize;
            }
        }
    }
}
