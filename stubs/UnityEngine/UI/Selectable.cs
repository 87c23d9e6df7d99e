// Part of the stand-in for the Unity engine: the base of clickable UI controls.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public Image image
        {
            get { return (m_TargetGraphic ?? GetComponent<Graphic>()) as Image; }
            set { m_TargetGraphic = value; }
        }

        internal bool IsInteractable()
        {
            if (!m_Interactable || !isActiveAndEnabled)
            {
                return false;
            }
            // Every CanvasGroup up to the root is checked, whereas Unity stops at a group that has
            // ignoreParentGroups set.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.gameObject.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
