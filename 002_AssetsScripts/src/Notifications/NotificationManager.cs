/*
 * Queues notifications behind a static entry point. Awake stores the instance, and Enqueue
 * forwards to it. Notifications are shown one at a time, with Show passed as the completion
 * callback, so each finished popup pulls the next one until the queue is empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Notifications
{
    public class NotificationManager : MonoBehaviour
    {
        private static NotificationManager instance;

        [SerializeField]
        private NotificationDisplay display;

        [SerializeField]
        private float duration;

        private Queue<Notification> notifications;

        private void Awake()
        {
            instance = this;
            notifications = new Queue<Notification>();
        }

        private void EnqueueNotification(Notification notification)
        {
            notifications.Enqueue(notification);

            // While the display is busy, the notification waits in the queue until the running
            // Show chain reaches it.
            if(display.Ready)
            {
                Show();
            }
        }

        private void Show()
        {
            if(!notifications.Any())
            {
                return;
            }

            Notification n = notifications.Dequeue();
            display.LoadNotification(n, duration, Show);
        }

        public static void Enqueue(Notification notification)
        {
            // instance is set only in Awake, so calling this before any manager has woken throws
            // NullReferenceException.
            instance.EnqueueNotification(notification);
        }
    }
}
