// Part of the stand-in for the Unity engine: a curve of keys (time, value), kept in time order.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private List<Vector2> m_Keys = new List<Vector2>();

        public int AddKey(float time, float value)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].x < time)
            {
                i++;
            }
            if (i < m_Keys.Count && m_Keys[i].x == time)
            {
                return -1;
            }
            m_Keys.Insert(i, new Vector2(time, value));
            return i;
        }
    }
}
