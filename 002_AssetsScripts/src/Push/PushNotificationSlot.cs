using UnityEngine;


namespace Assets.Scripts.Push
{
    /// <summary>
    /// describes a push notification slot. There should only be one notification describing using the ith slot
    /// at a time. (this will cause old notifications to be silently cancelled.)
    /// </summary>
    [System.Serializable]
    public class PushNotificationSlot
    {
        [SerializeField]
        int id;

        [SerializeField]
        string settingsName;

        /// <summary>
        /// Notifications that share an ID replace each other, so each slot keeps at most one
        /// pending notification.
        /// </summary>
        public int ID { get { return id; } }

        /// <summary>
        /// Name of the setting for this slot.
        /// </summary>
        public string SettingsName { get { return settingsName; } }
    }
}
