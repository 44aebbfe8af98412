/*
 * On Awake, fires each configured UnityEvent when the current platform is in its list, or, with
 * invert set, when it isn't.
 */
using System;
using System.Linq;
using Dorlezo.Util.Extensions;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Utilities.Performance
{
    public class PlatformEvents : MonoBehaviour
    {
        [SerializeField] private PlatformEvent[] events;

        private void Awake()
        {
            events.ForEach(e =>
            {
                e.Apply();
            });
        }
    }

    [Serializable]
    class PlatformEvent
    {
        [SerializeField] private bool invert;
        [SerializeField] private RuntimePlatform[] platform;
        [SerializeField] private UnityEvent onAwake;

        public void Apply()
        {
            // The != acts as exclusive-or: a listed platform fires when not inverted, an unlisted
            // one fires when inverted.
            if (platform.Contains(Application.platform) != invert)
            {
                onAwake.Invoke();
            }
        }
    }
}
