/*
 * Serializable notification content: an icon, a title and a message. The copy constructor copies
 * all three fields, and the copy shares the same sprite reference.
 */
using UnityEngine;

namespace Assets.Scripts.Notifications
{
    [System.Serializable]
    public class Notification
    {
        public Sprite icon;
        public string title;
        public string message;

        public Notification() { }

        public Notification(Notification clone)
        {
            icon = clone.icon;
            title = clone.title;
            message = clone.message;
        }
    }
}
