/*
 * Scales this object so that its rect maps to a fixed reference size. The scale is recomputed on
 * Awake, Start, enable, rect size changes, animation updates and parent changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class CanvasMeshScaler : UIBehaviour
    {
        [SerializeField] bool autoUpdate = true;
        [SerializeField] private Vector2 scaleRatio;

        private RectTransform trans;

        protected override void Awake()
        {
            trans = GetComponent<RectTransform>();
            UpdateScale();
        }

        protected override void Start()
        {
            UpdateScale();
        }

        protected override void OnEnable()
        {
            UpdateScale();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            UpdateScale();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            UpdateScale();
        }

        protected override void OnTransformParentChanged()
        {
            UpdateScale();
        }

        private void UpdateScale()
        {
            // Skips scaling until Awake has cached the RectTransform.
            if (trans == null)
            {
                return;
            }

            // A 200 × 100 rect with scaleRatio (100, 50) gives a scale of (2, 2, 1); a zero
            // component in scaleRatio gives an infinite scale.
            float x = trans.rect.width / scaleRatio.x;
            float y = trans.rect.height / scaleRatio.y;

            transform.localScale = new Vector3(x, y, 1f);
        }

    }
}
