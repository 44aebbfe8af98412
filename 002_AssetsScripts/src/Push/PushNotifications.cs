using System;
using Dorlezo.Util.LitJson;
using UnityEngine;

namespace Assets.Scripts.Push
{
    /// <summary>
    /// The push notification manager. When the app leaves (pause or quit) it raises
    /// OnNotificationsSave so each subscriber schedules its reminder through Notify, then saves
    /// the slots' state. A slot is on unless its saved state says off.
    /// </summary>
    public class PushNotifications : MonoBehaviour
    {
        private const string SAVE_KEY = "PushNotifications";

        public static PushNotifications Instance { get; private set; }

        public static event Action OnNotificationsSave = delegate { };

        private PushNotificationManagerState state;

        private void Awake()
        {
            Instance = this;
            state = Load();
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Sends the notification under the slot's ID, replacing the one pending there, unless the
        /// slot is switched off.
        /// </summary>
        public void Notify(int slotId, PushNotification notification)
        {
            PushNotificationState slot = GetSlot(slotId);
            slot.Notification = notification;
            if (slot.Active)
            {
                notification.Notify(slotId);
            }
        }

        private PushNotificationState GetSlot(int slotId)
        {
            PushNotificationState slot;
            if (!state.Notifications.TryGetValue(slotId, out slot))
            {
                slot = new PushNotificationState { Active = true };
                state.Notifications.Add(slotId, slot);
            }
            return slot;
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                SaveNotifications();
            }
        }

        private void OnApplicationQuit()
        {
            SaveNotifications();
        }

        private void SaveNotifications()
        {
            OnNotificationsSave();
            Save();
        }

        private void Save()
        {
            NordeVex.Encryption.Encryption.WriteEncrypted(SAVE_KEY, JsonMapper.ToJson(state));
        }

        /// <summary>
        /// A save that cannot be read is logged and replaced by a fresh state.
        /// </summary>
        private static PushNotificationManagerState Load()
        {
            try
            {
                string json = NordeVex.Encryption.Encryption.ReadEncrypted<string>(SAVE_KEY);
                if (!string.IsNullOrEmpty(json))
                {
                    return JsonMapper.ToObject<PushNotificationManagerState>(json);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return new PushNotificationManagerState();
        }
    }
}
