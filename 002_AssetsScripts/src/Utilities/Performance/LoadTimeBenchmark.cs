/*
 * In debug builds, measures the load time between two wakes of this component using a Stopwatch
 * shared by all instances. The first instance to wake starts it. Any later one waits a frame,
 * stops it and queues a notification copied from the serialized template showing the elapsed
 * milliseconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Assets.Scripts.Notifications;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Utilities.Performance
{
    public class LoadTimeBenchmark : MonoBehaviour
    {
        [SerializeField] private Notification notification;

        private static Stopwatch timer;

        private void Awake()
        {
            if (!UnityEngine.Debug.isDebugBuild)
                return;

            if (timer == null)
                StartBenchmark();
            else
                StartCoroutine(EndBenchmark());
        }

        private void StartBenchmark()
        {
            timer = new Stopwatch();
            timer.Start();
        }

        private IEnumerator EndBenchmark()
        {
            // Defers stopping by one frame, so the time includes the frame after this Awake.
            yield return 0;
            timer.Stop();

            var elapsed = timer.Elapsed;
            var millis = elapsed.TotalMilliseconds;
            var n = new Notification(notification) { message = "Game Loaded in " + millis.ToString("F0") + "ms"};
            
            NotificationManager.Enqueue(n);
        }
    }
}
