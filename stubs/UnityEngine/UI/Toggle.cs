// Part of the stand-in for the Unity engine: a UI toggle, its onValueChanged event and its group.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;

        public ToggleGroup group
        {
            get { return m_Group; }
            set { m_Group = value; }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                // Unity can refuse to turn a group's last toggle off; this stub never does.
                if (value && m_Group != null)
                {
                    m_Group.TurnOthersOff(this);
                }
                onValueChanged.Invoke(value);
            }
        }
    }
}
