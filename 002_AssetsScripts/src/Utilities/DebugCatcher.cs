/*
 * Forwards DebugLogWriter's output and error strings to the Unity console as Log and LogError, but
 * only in play mode. A static flag keeps later instances from adding the handlers again, and the
 * handlers are added before PrepareEvents runs.
 */
using Dorlezo.Util;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public class DebugCatcher : MonoBehaviour
    {
        private static bool instantiated;

        private void Awake()
        {
            if (instantiated)
            {
                return;
            }

            instantiated = true;

            DebugLogWriter.onOut += OnLog;
            DebugLogWriter.onError += OnError;

            DebugLogWriter.PrepareEvents();
        }

        private void OnError(string s)
        {
            if (Application.isPlaying)
            {
                Debug.LogError(s);
            }
        }

        private void OnLog(string s)
        {
            if (Application.isPlaying)
            {
                Debug.Log(s);
            }
        }
    }
}
