/*
 * Raises onPointerClick and onPointerUp as they arrive, and onPointerExclusiveUp for a release
 * that produced no click. The handlers only set flags. Update checks them once per frame and
 * clears both, so the click and up of one release must land in the same frame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Events
{
    public class PointerExclusiveClickTrigger : MonoBehaviour, IPointerUpHandler, IPointerClickHandler
    {
        [SerializeField] private UnityEvent onPointerClick;
        [SerializeField] private UnityEvent onPointerUp;
        [SerializeField] private UnityEvent onPointerExclusiveUp;

        private bool up;
        private bool click;

        public void OnPointerClick(PointerEventData eventData)
        {
            onPointerClick.Invoke();
            click = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            onPointerUp.Invoke();
            up = true;
        }

        private void Update()
        {
            if (up && !click)
            {
                onPointerExclusiveUp.Invoke();
            }
            up = false;
            click = false;
        }
    }
}
