using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    /// <summary>
    /// Gives the game clock (Dorlezo.Timing.Time) the server's time, from the Date header of a
    /// request to url. Until a request succeeds the game runs on the device clock with no
    /// connection; a failed request is retried after retryDelay seconds.
    /// </summary>
    public class ServerTimer : MonoBehaviour
    {
        [SerializeField]
        private string url;
        [SerializeField]
        private float timeout = 5f;
        [SerializeField]
        private float retryDelay = 30f;

        private static ServerTimer instance;
        private bool started;

        /// <summary>
        /// The scene's timer, or a new one kept across scene loads when the scene has none.
        /// </summary>
        public static ServerTimer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectsOfType<ServerTimer>().FirstOrDefault() ?? new GameObject("ServerTimer").AddComponent<ServerTimer>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        /// <summary>
        /// Starts syncing; later calls do nothing.
        /// </summary>
        public void Init()
        {
            if (started)
            {
                return;
            }
            started = true;
            if (string.IsNullOrEmpty(url))
            {
                Debug.LogWarning("ServerTimer: no server set, running on the device clock");
                return;
            }
            StartCoroutine(Sync());
        }

        private IEnumerator Sync()
        {
            bool synced = false;
            while (!synced)
            {
                var www = new WWW(url);
                yield return TimedWWW.Start(www, timeout, (w, success) => synced = success && Apply(w));
                if (!synced)
                {
                    Dorlezo.Timing.Time.LoseConnection();
                    yield return new WaitForSecondsRealtime(retryDelay);
                }
            }
        }

        private static bool Apply(WWW www)
        {
            string date;
            DateTime now;
            if (!www.responseHeaders.TryGetValue("DATE", out date)
                || !DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out now))
            {
                Debug.LogWarning("ServerTimer: no time in the reply from " + www.url);
                return false;
            }
            Dorlezo.Timing.Time.Init(now, Time.realtimeSinceStartup);
            return true;
        }
    }
}
