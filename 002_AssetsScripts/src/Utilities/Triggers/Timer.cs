using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Utilities.Triggers
{
    /// <summary>
    /// Trigger starts (or restarts) a countdown of duration seconds, after which onElapsed fires
    /// once. The countdown runs only while the component is active and enabled.
    /// </summary>
    public class Timer : MonoBehaviour
    {
        [SerializeField]
        private float duration = 1f;
        [SerializeField]
        private UnityEvent onElapsed = new UnityEvent();

        private float remaining;
        private bool running;

        public void Trigger()
        {
            remaining = duration;
            running = true;
        }

        private void Update()
        {
            if (!running)
            {
                return;
            }
            remaining -= Time.deltaTime;
            if (remaining <= 0f)
            {
                running = false;
                onElapsed.Invoke();
            }
        }
    }
}
