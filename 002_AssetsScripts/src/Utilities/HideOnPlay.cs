using UnityEngine;

namespace Assets.Scripts.Utilities
{
    /// <summary>
    /// This script makes the object it is in deactivate either immediately, on start, or on the first frame.
    /// This is done by setting the SetActive property in the GameObject to false.
    /// </summary>
    public class HideOnPlay : MonoBehaviour
    {
        public bool start;
        public bool firstFrame;
        public bool awake = true;

        /// <summary>
        /// Hiding here also keeps Start and Update from running until the object is activated
        /// again.
        /// </summary>
        private void Awake()
        {
            if (awake)
                gameObject.SetActive(false);
        }

        private void Start()
        {
            if(start)
                gameObject.SetActive(false);
        }

        private void Update()
        {
            if(firstFrame)
                gameObject.SetActive(false);

            // Runs once: a disabled component gets no more Update calls, whether or not it hid.
            enabled = false;
        }
    }
}
