/*
 * Fires onPress on the frame the chosen key goes down and onRelease on the frame it comes up,
 * checking both every frame.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Utilities
{
    public class DebugTrigger : MonoBehaviour
    {
        public KeyCode key;

        public UnityEvent onPress;

        public UnityEvent onRelease;

        private void Update()
        {
            if (Input.GetKeyDown(key))
            {
                onPress.Invoke();
            }
            if (Input.GetKeyUp(key))
            {
                onRelease.Invoke();
            }
        }
    }
}
