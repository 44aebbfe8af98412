/*
 * Forwards each pointer release on this object to the inspector-assigned onPointerUp event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Events
{
    public class PointerUpTrigger : MonoBehaviour, IPointerUpHandler
    {
        [SerializeField] UnityEvent onPointerUp;

        public void OnPointerUp(PointerEventData eventData)
        {
            onPointerUp.Invoke();
        }
    }
}
