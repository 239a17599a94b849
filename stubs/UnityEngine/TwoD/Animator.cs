// Stand-in for UnityEngine's Animator (engine, not rebuilt): plays nothing, but sends the events of a host-set clip
// by SendMessage while enabled; each enable plays the clip from time 0.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        class ClipEvent
        {
            public float time;
            public string method;
        }

        [SerializeField] List<ClipEvent> m_Events = new List<ClipEvent>();
        float m_Time;
        int m_Next;

        // Stand-in member for the host: the clip sends method at time (s).
        public void AddEvent(float time, string method)
        {
            ClipEvent e = new ClipEvent();
            e.time = time;
            e.method = method;
            int i = m_Events.FindLastIndex(x => x.time <= time) + 1;
            m_Events.Insert(i, e);
            if (i < m_Next)
                m_Next++;
        }

        void OnEnable()
        {
            m_Time = 0;
            m_Next = 0;
        }

        void Update()
        {
            if (m_Events.Count == 0)
                return;
            m_Time += Time.deltaTime;
            while (isActiveAndEnabled)
            {
                if (m_Next < m_Events.Count && m_Events[m_Next].time <= m_Time)
                {
                    gameObject.SendMessage(m_Events[m_Next++].method);
                }
                else
                {
                    break;
                }
            }
        }
    }
}
