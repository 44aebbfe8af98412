/*
 * Wraps a local notification's title and message with an optional schedule, either a daily time of
 * day or a fixed date, chosen by which constructor is used. Notify turns the schedule into a delay
 * in whole seconds from server time and hands it to the UTNotifications manager. It schedules a
 * repeating notification when Repeat is set, and posts at once when the notification is
 * unscheduled.
 */
using Dorlezo.Timing;
using Dorlezo.Util.LitJson;
using System;

namespace Assets.Scripts.Push
{
    /// <summary>
    /// Helper class for dealing with the sending of push notifications. Wraps up notification title, text and
    /// other methods for setting posting and scheduling push notifications
    /// </summary>
    public class PushNotification
    {
        public PushNotification(string title, string message)
        {
            Title = title;
            Message = message;
        }

        public PushNotification(string title, string message, TimeSpan schedule) : this(title, message)
        {
            ScheduleDaily = true;
            ScheduleDailyStart = schedule;
        }

        public PushNotification(string title, string message, DateTime schedule) : this(title, message)
        {
            ScheduleTime = true;
            ScheduleTimeStart = schedule;
        }
        
        [SerializeField]
        public string Title { get; private set; }

        [SerializeField]
        public string Message { get; private set; }

        /// <summary>
        /// True only when the TimeSpan or DateTime constructor was used; the two-argument
        /// constructor leaves the notification unscheduled.
        /// </summary>
        [DontSerialize]
        public bool Schedule { get { return ScheduleDaily || ScheduleTime; } }

        [SerializeField]
        bool ScheduleDaily { get; set; }

        [SerializeField]
        bool ScheduleTime { get; set; }

        [SerializeField]
        public TimeSpan ScheduleDailyStart { get; private set; }

        [SerializeField]
        public DateTime ScheduleTimeStart { get; private set; }
        
        [SerializeField]
        public bool Repeat { get; set; }

        [SerializeField]
        public TimeSpan RepeatPeriod { get; set; }

        public void Notify(int id)
        {
            UTNotifications.Manager manager = UTNotifications.Manager.Instance;

            if (Schedule)
            {
                TimeSpan timeToNotify;

                // At 20:00 with a 09:00 start this gives 24h - 20h + 9h = 13h; at 08:00 it gives
                // 1h; at exactly 09:00 it gives zero.
                if (ScheduleDaily)
                {
                    //get the time until the next notification hits it's date
                    if (Time.ServerNow.TimeOfDay > ScheduleDailyStart)
                        timeToNotify = TimeSpan.FromDays(1) - Time.ServerNow.TimeOfDay + ScheduleDailyStart;
                    else
                        timeToNotify = ScheduleDailyStart - Time.ServerNow.TimeOfDay;
                }
                else if (ScheduleTime)
                {
                    // A date already in the past gives a negative delay.
                    timeToNotify = (ScheduleTimeStart - Time.ServerNow);
                }
                else
                    throw new ArgumentException();

                // The cast drops fractional seconds, so 90.9 seconds becomes 90.
                int delay = (int) timeToNotify.TotalSeconds;

                // Repeat and RepeatPeriod only matter for scheduled notifications.
                if (Repeat)
                {
                    int repeatPeriod = (int) RepeatPeriod.TotalSeconds;
                    manager.ScheduleNotificationRepeating(delay, repeatPeriod, Title, Message, id);
                }
                else
                    manager.ScheduleNotification(delay, Title, Message, id, null, "dorlezo_main");    
            }
            else
                manager.PostLocalNotification(Title, Message, id);
        }
    }
}
