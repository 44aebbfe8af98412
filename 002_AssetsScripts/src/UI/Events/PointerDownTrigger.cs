/*
 * Forwards each pointer press on this object to the inspector-assigned onPointerDown event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Events
{
    public class PointerDownTrigger : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField] UnityEvent onPointerDown;

        public void OnPointerDown(PointerEventData eventData)
        {
            onPointerDown.Invoke();
        }
    }
}
