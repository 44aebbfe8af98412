/*
 * Each call to Trigger passes the same configured Notification instance to NotificationManager's
 * queue.
 */
using UnityEngine;

namespace Assets.Scripts.Notifications
{
    public class NotificationAction : MonoBehaviour
    {
        [SerializeField]
        private Notification notification;

        public void Trigger()
        {
            NotificationManager.Enqueue(notification);
        }
    }
}
