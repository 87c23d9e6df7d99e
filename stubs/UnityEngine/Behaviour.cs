// Part of the stand-in for the Unity engine: a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy)
                {
                    Engine.Send(mb, value ? "OnEnable" : "OnDisable", null);
                }
            }
        }

        internal bool isActiveAndEnabled { get { return m_Enabled && !destroyed && go.activeInHierarchy; } }
    }
}
