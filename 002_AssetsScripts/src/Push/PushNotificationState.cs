/*
 * Serialization holders for push notification state: a dictionary of per-notification states keyed
 * by int, where each state holds its notification and an active flag that reports changes.
 */
using Dorlezo.Util.LitJson;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Push
{
    /// <summary>
    /// Helper class for serializing the push notification manager
    /// </summary>
    class PushNotificationManagerState
    {
        public PushNotificationManagerState()
        {
            Notifications = new Dictionary<int, PushNotificationState>();
        }
        public Dictionary<int, PushNotificationState> Notifications { get; private set; }
    }

    /// <summary>
    /// The state of an individual notification.
    /// </summary>
    class PushNotificationState
    {
        public event Action<bool> OnStateChange;
        public PushNotification Notification { get; set; }

        [SerializeField]
        bool active;
        /// <summary>
        /// The backing field is what gets serialized. Setting Active raises OnStateChange on every
        /// assignment, even when the value does not change.
        /// </summary>
        [DontSerialize]
        public bool Active
        {
            get { return active; }
            set
            {
                active = value;
                if (OnStateChange != null)
                    OnStateChange.Invoke(value);
            }
        }
    }
}
