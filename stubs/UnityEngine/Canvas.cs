// Part of the stand-in for the Unity engine: a UI canvas (its sort order only; there is no layout to rebuild).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private int m_SortingOrder;

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public static void ForceUpdateCanvases()
        {
            // No layout engine: positions and sizes are always up to date.
        }
    }
}
