using System;
using UnityEngine;

namespace Assets.Scripts.Push
{
    /// <summary>
    /// The push notification manager. When the app is about to leave (paused or quitting) it raises
    /// OnNotificationsSave, so each subscriber schedules its reminder through Notify.
    /// </summary>
    public class PushNotifications : MonoBehaviour
    {
        private static PushNotifications instance;

        public static event Action OnNotificationsSave;

        /// <summary>
        /// The manager in the scene, or a new one kept across scenes when there is none.
        /// </summary>
        public static PushNotifications Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("PushNotifications");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<PushNotifications>();
                }
                return instance;
            }
        }

        private void Awake()
        {
            instance = this;
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
                Save();
        }

        private void OnApplicationQuit()
        {
            Save();
        }

        private void Save()
        {
            if (OnNotificationsSave != null)
                OnNotificationsSave();
        }

        /// <summary>
        /// Posts or schedules the notification in the given slot; it replaces the slot's earlier one.
        /// </summary>
        public void Notify(int slotId, PushNotification notification)
        {
            notification.Notify(slotId);
        }
    }
}
