/*
 * On Start, subscribes the inspector-assigned trigger data to the EventTracker under the key "my
 * event", and logs a warning naming its serialization key when it triggers and when it concludes.
 */
using Dorlezo.EventTracking;
using UnityEngine;

namespace Assets.Scripts.EventTracking
{
    public class EventTest : MonoBehaviour
    {
        public EventTriggerData eventData;

        private void Start()
        {
            EventTracker.Subscribe("my event", eventData, Trigger, Conclude);
        }

        private void Trigger()
        {
            Debug.LogWarning(eventData.SerializationKey + " Triggered!");
        }

        private void Conclude()
        {
            Debug.LogWarning(eventData.SerializationKey + " Concluded!");
        }
    }
}
