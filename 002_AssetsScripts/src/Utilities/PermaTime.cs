/*
 * Lets static code start, stop and schedule coroutines on a single host MonoBehaviour. The first
 * instance to wake becomes the host, and later ones are ignored. Every static method needs that
 * host to exist. Timers use WaitForSeconds, so they count scaled time and stretch or shrink with
 * timeScale.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public class PermaTime : MonoBehaviour
    {
        private static PermaTime instance;

        private void Awake()
        {
            if (instance != null)
                return;

            instance = this;
        }

        public static Coroutine PermaCoroutine(IEnumerator routine)
        {
            return instance.StartCoroutine(routine);
        }

        public static void Stop(Coroutine coroutine)
        {

            instance.StopCoroutine(coroutine);
        }

        public static void SetTimer(float time, Action onComplete)
        {
            // No handle is returned, so this timer can't be passed to Stop; use PermaCoroutine to
            // keep one.
            PermaCoroutine(Timer(time, onComplete));
        }

        public static void SetRepeatingTimer(float period, Action onRepeat)
        {
            PermaCoroutine(RepeatingTimer(period, onRepeat));
        }

        private static IEnumerator RepeatingTimer(float period, Action onRepeat)
        {
            // The host's active state is checked only before each wait, so the callback still runs
            // once after the final wait.
            while (instance.gameObject.activeInHierarchy)
            {
                yield return new WaitForSeconds(period);
                onRepeat();
            }
        }

        private static IEnumerator Timer(float time, Action onComplete)
        {
            yield return new WaitForSeconds(time);
            onComplete();
        }
    }
}
