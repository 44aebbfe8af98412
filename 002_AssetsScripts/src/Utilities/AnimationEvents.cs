/*
 * Maps names set in the inspector to UnityEvents, so one method that takes a string can fire any
 * configured event by name. The name table is built from the serialized array on first use and
 * then reused.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Utilities
{
    public class AnimationEvents : MonoBehaviour
    {
        [SerializeField]
        NamedEvent[] m_events;

        Dictionary<string, UnityEvent> m_eventMap;

        [System.Serializable]
        private class NamedEvent
        {
            [SerializeField]
            public string m_name;

            [SerializeField]
            public UnityEvent m_event;
        }

        /// <summary>
        /// A name with no entry logs an error instead of throwing.
        /// </summary>
        private void handleEvent(string eventName)
        {
            if (m_eventMap == null)
                buildEvents();
            UnityEvent e;
            if (m_eventMap.TryGetValue(eventName, out e))
            {
                e.Invoke();
            }
            else
            {
                Debug.LogError("Failed to find NamedEvent '" + eventName + "'");
            }
        }

        /// <summary>
        /// ToDictionary throws if two entries share a name, so each name must be unique.
        /// </summary>
        private void buildEvents()
        {
            m_eventMap = m_events.ToDictionary((ne) => { return ne.m_name; }, (ne) => { return ne.m_event; });
        }
    }
}
