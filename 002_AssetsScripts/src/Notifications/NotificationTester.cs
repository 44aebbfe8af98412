/*
 * On Start, enqueues six notifications, cycling through the array.
 */
using UnityEngine;

namespace Assets.Scripts.Notifications
{
    public class NotificationTester : MonoBehaviour
    {
        public bool fire;
        public Notification[] notifications;

        private int count;

        private void Start()
        {
            for (int i = 0; i < 6; i++)
            {
                fire = false;
                // With four entries the order is 0, 1, 2, 3, 0, 1. An empty array throws
                // DivideByZeroException.
                NotificationManager.Enqueue(notifications[count++ % notifications.Length]);
            }
        }
    }
}
