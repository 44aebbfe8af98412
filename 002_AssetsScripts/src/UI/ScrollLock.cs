/*
 * Holds a ScrollRect at lockPosition every frame after LockScroll is called, until the user starts
 * a drag. Positions are normalized, so (0, 1) pins the content to its left and top edges.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    [RequireComponent( typeof(ScrollRect) )]
    public class ScrollLock : MonoBehaviour, IBeginDragHandler
    {
        public Vector2 lockPosition;

        private bool scrollLock;

        private ScrollRect scroll;

        private void Start()
        {
            scroll = GetComponent<ScrollRect>();
        }

        public void OnBeginDrag( PointerEventData eventData )
        {
            scrollLock = false;
        }

        public void LockScroll()
        {
            scrollLock = true;
        }

        private void Update()
        {
            if( scrollLock )
            {
                scroll.normalizedPosition = lockPosition;
            }
        }
    }
}
