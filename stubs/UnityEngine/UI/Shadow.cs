// Part of the stand-in for the Unity engine: a UI shadow effect (its colour only).
namespace UnityEngine.UI
{
    public class Shadow : MonoBehaviour
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; }
        }
    }
}
