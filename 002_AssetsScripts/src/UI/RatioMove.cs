/*
 * Keeps this RectTransform's anchored position at its own size scaled by ratioOffset, so the
 * offset is a fraction of the element's size rather than a pixel amount. The position is
 * recomputed when a ratio is set, on awake, on enable and after animation writes properties, in
 * edit mode as well.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using wHiteRabbiT.Unity.Extensions;

namespace Assets.Scripts.UI
{
    [ExecuteInEditMode]
    public class RatioMove : UIBehaviour
    {
		private DrivenRectTransformTracker tracker;

        [SerializeField]
        private Vector2 ratioOffset;

        private RectTransform rect;

        /// <summary>
        /// Exposed as a Vector3 over a Vector2 field: reading gives a z of zero, and setting drops
        /// z.
        /// </summary>
        public Vector3 RatioOffset
        {
            get { return ratioOffset; }
            set
            {
                ratioOffset = value;
                UpdatePosition();
            }
        }

        public float RatioY
        {
            set
            {
                ratioOffset.y = value;
                UpdatePosition();
            }
        }

        public float RatioX
        {
            set
            {
                ratioOffset.x = value;
                UpdatePosition();
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            tracker.Clear();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdatePosition();
        }

        protected override void Awake()
        {
            rect = GetComponent<RectTransform>();
            UpdatePosition();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            UpdatePosition();
        }

        private void UpdatePosition()
        {
            if( rect == null )
            {
                return;
            }

            Vector2 offset = rect.rect.size.Multiply( ratioOffset );
			tracker.Clear();
			// Marks anchoredPosition as driven so the editor locks the field; the tracker is
			// cleared on disable, which hands the field back.
			tracker.Add(this, rect, DrivenTransformProperties.AnchoredPosition); 
			rect.anchoredPosition = offset;
        }
    }
}
