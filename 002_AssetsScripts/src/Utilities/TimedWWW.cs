using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    /// <summary>
    /// Waits for a request for at most timeout real seconds. done gets success false when the
    /// request failed or ran past the timeout, true otherwise.
    /// </summary>
    public static class TimedWWW
    {
        public static IEnumerator Start(WWW www, float timeout, Action<WWW, bool> done)
        {
            float start = Time.realtimeSinceStartup;
            while (!www.isDone)
            {
                if (Time.realtimeSinceStartup - start > timeout)
                {
                    Debug.LogWarning("Request timed out: " + www.url);
                    done(www, false);
                    yield break;
                }
                yield return null;
            }

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("Request failed: " + www.url + " " + www.error);
                done(www, false);
                yield break;
            }
            done(www, true);
        }
    }
}
