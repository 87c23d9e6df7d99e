// Part of the stand-in for the Unity engine: the base of drawn UI elements (state only, no drawing).
using System;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual void SetNativeSize()
        {
            // Throws here, whereas Unity's base Graphic.SetNativeSize does nothing; only overrides
            // such as Image's do any work.
            throw new NotImplementedException();
        }
    }
}
