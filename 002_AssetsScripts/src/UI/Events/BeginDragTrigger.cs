/*
 * Logs a debug line and then raises the inspector event onBeginDrag whenever a drag starts on this
 * object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Events
{
    public class BeginDragTrigger : MonoBehaviour, IBeginDragHandler
    {
        [SerializeField] UnityEvent onBeginDrag;

        public void OnBeginDrag(PointerEventData eventData)
        {
            Debug.Log("Drag Begin");
            onBeginDrag.Invoke();
        }
    }
}
