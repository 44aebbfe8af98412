/*
 * Schedules two local notifications when PushNotifications raises OnNotificationsSave. One fires
 * at the tournament's end, and one marks the next event at a delay in seconds given by the server.
 * Both are cancelled by id whenever the app regains focus. Without a server connection nothing is
 * scheduled, and if the request fails only the end notification is set.
 */
using Assets.Scripts.Push;
using Dorlezo;
using Dorlezo.Timing;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Time = Dorlezo.Timing.Time;

namespace Assets.Scripts.Tournaments
{
    public class TournamentNotifications : MonoBehaviour
    {
        /// <summary>
        /// Parsed by JsonUtility from the next-event reply; exists false means no next-event
        /// notification is scheduled.
        /// </summary>
        [Serializable]
        public class NextEvent
        {
            public long seconds;
            public bool exists;
        }

        [SerializeField] int nextEventId;
        [SerializeField] string nextEventTitle;
        [SerializeField] string nextEventMessage;

        [SerializeField] int endId;
        [SerializeField] string endTitle;
        [SerializeField] string endMessage;

        private void OnApplicationFocus(bool focusState)
        {
            if(focusState)
            {
                Debug.Log("Canceling local notifications.");
                UTNotifications.Manager.Instance.CancelNotification(nextEventId);
                UTNotifications.Manager.Instance.CancelNotification(endId);
            }
        }

        private void SaveNotification()
        {
            Debug.Log("Scheduling notifications.");
            StartCoroutine(SaveNotificationCoroutine());
        }

        private IEnumerator SaveNotificationCoroutine()
        {
            if (!Time.HasConnection)
            {
                yield break;
            }

            DateTime endTime = Tournaments.Instance.GetEndTime();

            // DateTime.MinValue means there is no end time. The delay is measured from server time
            // and cut to whole seconds by the int cast.
            if(endTime != DateTime.MinValue)
            {
                var diff = Tournaments.Instance.GetEndTime() - Time.ServerNow;
                int seconds = (int)diff.TotalSeconds;
                UTNotifications.Manager.Instance.ScheduleNotification(seconds, endTitle, endMessage, endId, null, "dorlezo_main");
            }

            Dictionary<string, string> args = new Dictionary<string, string>()
            {
                {"key", "next-event" }
            };
            // The only argument is the "next-event" key, packed by Craptography.Query against the
            // tournaments URL.
            var www = UnityEngine.Networking.UnityWebRequest.Get(Craptography.Query(Tournaments.Instance.Url, args));
            yield return www.Send();

            if (!www.isError)
            {
                var nextEvent = JsonUtility.FromJson<NextEvent>(www.downloadHandler.text);
                if (nextEvent != null && nextEvent.exists)
                {
                    // The server's long value is narrowed to int for ScheduleNotification.
                    int seconds = (int)nextEvent.seconds;
                    UTNotifications.Manager.Instance.ScheduleNotification(seconds, nextEventTitle, nextEventMessage, nextEventId, null, "dorlezo_main");
                }
            }
        }

        private void Awake()
        {
            // Scheduling runs only in response to this event; nothing here schedules notifications
            // on its own.
            PushNotifications.OnNotificationsSave += SaveNotification;
        }
    }
}
