/*
 * Shrinks a UI element while it is pressed and plays a click sound on click. Awake picks the
 * target by walking parentIndex levels up from this transform and records its scale. Pointer down
 * scales the target by pressedSize × 0.9, and pointer up or exit restores the recorded scale. The
 * target's Button is looked up lazily, and a non-interactable button gets neither the shrink nor
 * the sound.
 */
using Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class ButtonPopper : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerClickHandler
    {
        [SerializeField] private float pressedSize = 1f;
        [SerializeField] private int parentIndex;
        [SerializeField] private bool clickSound = true;

        private const float SIZE_MULTIPLIER = 0.9f;
        private Vector3 normalSize;
        private Transform target;
        private Button button;

        protected override void Awake()
        {
            target = transform;
            // Post-decrement: with parentIndex 2 the loop climbs two parents, and the field ends
            // at -1.
            while (parentIndex-- > 0)
            {
                target = target.parent;
            }
            normalSize = target.localScale;
        }

        public void OnPointerDown(PointerEventData eventData)
        {

            if (button == null)
            {
                button = target.GetComponent<Button>();
            }

            if (button != null && !button.interactable)
            {
                return;
            }

            // With the default pressedSize of 1, a scale of (1,1,1) becomes (0.9,0.9,0.9).
            target.localScale = normalSize * pressedSize * SIZE_MULTIPLIER;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            target.localScale = normalSize;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            target.localScale = normalSize;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (button == null)
            {
                button = target.GetComponent<Button>();
            }

            if (button != null && !button.interactable)
            {
                return;
            }

            if (clickSound)
            {
                GlobalSounds.Play(GlobalSound.Click);
            }
        }

    }
}
