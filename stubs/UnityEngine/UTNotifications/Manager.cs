// Stand-in for UTNotifications (local and push notifications plugin): the manager keeps the
// notifications scheduled (by id, a new one replacing the old) and prints each one scheduled, posted
// or cancelled to the log. Nothing reaches a device.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UTNotifications
{
    public class Manager : MonoBehaviour
    {
        public class ScheduledNotification
        {
            public int id;
            public string title;
            public string text;
            public DateTime triggerTime;
            // Seconds between repeats, 0 for one that does not repeat.
            public int intervalSeconds;
            public string profile;
        }

        private static Manager s_Instance;
        private readonly Dictionary<int, ScheduledNotification> m_Scheduled = new Dictionary<int, ScheduledNotification>();

        // The one manager, made on first use and kept across scenes.
        public static Manager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject("UTNotificationsManager");
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<Manager>();
                }
                return s_Instance;
            }
        }

        // The notifications scheduled, soonest first.
        public IList<ScheduledNotification> Scheduled
        {
            get { return m_Scheduled.Values.OrderBy(n => n.triggerTime).ToList(); }
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            ScheduleNotificationRepeating(triggerInSeconds, 0, title, text, id, userData, notificationProfile, badgeNumber);
        }

        public void ScheduleNotificationRepeating(int firstTriggerInSeconds, int intervalSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            var notification = new ScheduledNotification
            {
                id = id,
                title = title,
                text = text,
                triggerTime = DateTime.Now.AddSeconds(firstTriggerInSeconds),
                intervalSeconds = intervalSeconds,
                profile = notificationProfile
            };
            m_Scheduled[id] = notification;
            Debug.Log(string.Format("Notification {0} scheduled for {1:yyyy-MM-dd HH:mm:ss}{2}: {3}: {4}", id, notification.triggerTime,
                intervalSeconds > 0 ? " every " + intervalSeconds + " s" : "", title, text));
        }

        public void PostLocalNotification(string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            Debug.Log(string.Format("Notification {0} shown: {1}: {2}", id, title, text));
        }

        public void CancelNotification(int id)
        {
            if (m_Scheduled.Remove(id))
                Debug.Log("Notification " + id + " cancelled");
        }

        public void CancelAllNotifications()
        {
            m_Scheduled.Clear();
            Debug.Log("All notifications cancelled");
        }
    }
}
