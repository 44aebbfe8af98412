/*
 * Snaps a horizontal ScrollRect so that a child of its layout group ends up centred, either after
 * a drag or on request. OnEndDrag turns the released normalized position into a pixel offset
 * inside the content and adds a fling nudge from the scroll velocity. It then rounds to the
 * nearest child slot and passes that to SnapToPixels. SnapToChild does the same for a given index.
 * SnapToPixels sets a target that Update lerps toward each frame until it is within 0.001, and
 * starting a drag cancels snapping.
 */
using Assets.Scripts.Utilities.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI {

    [RequireComponent(typeof(ScrollRect))]
    public class SnapScroller : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IEndDragHandler {

        [SerializeField] float snapSpeed;
        [SerializeField] float velocityWeight;
        [SerializeField] HorizontalOrVerticalLayoutGroup layout;

        ScrollRect scroller;
        bool snapping;
        Vector2 snapTarget;

        RectTransform probeChild;


        private Rect Window {
            get { return scroller.Rect().rect; }
        }

        private Rect Content {
            get { return scroller.content.rect; }
        }

        private float ChildSize {
            // Every child is measured by the first one, so slots are spaced as if they all share
            // its width.
            get { return probeChild.rect.width; }
        }

        private float ChildSpacing {
            get { return ChildSize + layout.spacing; }
        }

        private float Overhang {
            // Extra normalized range beyond 0..1 used when mapping between content pixels and
            // scroll position. For example, a ratio of 0.5 gives (1/0.5)*0.5-0.5 = 0.5, so the
            // mapped range becomes -0.5..1.5.
            get { return (1f / (1f - Window.x / Content.x)) * 0.5f - 0.5f; }
        }

        private void Awake() {
            scroller = GetComponent<ScrollRect>();
            // Reads child 0 of the layout, so the layout must have at least one child by Awake.
            probeChild = layout.Rect().GetChild(0).Rect();
        }

        private void Update() {
            if (!snapping) { return; }

            // Vector2.Lerp clamps its factor, so a large snapSpeed*deltaTime jumps straight to the
            // target rather than overshooting.
            scroller.normalizedPosition = Vector2.Lerp(scroller.normalizedPosition, snapTarget, snapSpeed * Time.deltaTime);

            if (Vector2.Distance(scroller.normalizedPosition, snapTarget) < 0.001f) {
                snapping = false;
                // Setting the exact target removes the small remaining gap left by the lerp.
                scroller.normalizedPosition = snapTarget;
            }
        }

        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) {
            snapping = false;
        }

        void IEndDragHandler.OnEndDrag(PointerEventData eventData) {
            var normalPos = scroller.normalizedPosition;

            // Distance of center from left edge of content
            var contentOffset = normalPos.x.Map(-Overhang, 1f + Overhang, 0f, 1f) * Content.width - ChildSize / 2;

            // Fling component
            var velocityNudge = -scroller.velocity.x * velocityWeight;

            // Nudged position
            contentOffset = Mathf.Clamp(contentOffset + velocityNudge, 0, Content.width - ChildSize / 2);

            // Closest child
            var closestInterval = Mathf.RoundToInt(contentOffset / ChildSpacing) * ChildSpacing;
            // Example: ChildSize 100 and spacing 20 give ChildSpacing 120. An offset of 250 rounds
            // to interval 2, which is 240, plus 50 gives 290, the centre of the third child.
            var snapPosition = closestInterval + ChildSize / 2;

            SnapToPixels(snapPosition);
        }

        public void SnapToChild(int child) {
            // Before Awake the scroller is null, so calls made then are ignored.
            if (scroller == null) { return; }

            // Forces layout so that the rect sizes read below are current.
            Canvas.ForceUpdateCanvases();

            // Example with ChildSize 100 and spacing 20: child 2 gives 50 + 2*120 = 290 pixels.
            var pixels = (ChildSize / 2) + (child * ChildSpacing);
            SnapToPixels(pixels);
        }

        private void SnapToPixels(float pixels) {
            // Normalized position in Contents rect
            var normalX = pixels / Content.width;

            // Normalized position in ScrollRect's normalized space (including overhang)
            var mappedX = normalX.Map(0f, 1f, -Overhang, 1f + Overhang);

            snapping = true;
            // Only x is snapped; y is always set to 0.
            snapTarget = new Vector2(mappedX, 0f);
        }

    }

}
