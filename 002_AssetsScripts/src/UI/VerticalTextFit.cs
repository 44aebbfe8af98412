/*
 * Sets the Text's font size to ratio times the rect's height (or its width when scaleAxis is
 * Horizontal), rounded, and rebuilds the parent's layout immediately when the size changes. It
 * also runs in edit mode, and recomputes on awake, enable, start, animation updates, size changes
 * and reparenting.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Utilities.Extensions;

namespace Assets.Scripts.UI
{
    [RequireComponent(typeof(Text))]
    [ExecuteInEditMode]
    public class VerticalTextFit : UIBehaviour
    {
        RectTransform rect;
        Text text;
        [NonSerialized]
        int previousSize;

        [SerializeField] float ratio = 0.5f;
        [SerializeField] RectTransform.Axis scaleAxis = RectTransform.Axis.Vertical;

        protected override void Awake() {
            rect = GetComponent<RectTransform>();
            text = GetComponent<Text>();
            UpdateSize();
        }
 
        protected override void OnEnable() {
            UpdateSize();
        }

        protected override void Start() {
            UpdateSize();
        }

        protected override void OnDidApplyAnimationProperties() {
            UpdateSize();
        }
 
        protected override void OnRectTransformDimensionsChange() {
            UpdateSize();
        }

        protected override void OnTransformParentChanged() {
            UpdateSize();
        }

        private void UpdateSize() {
            // Callbacks arriving before Awake has cached the components are ignored.
            if (rect == null) {
                return;
            }
            var height = (scaleAxis == RectTransform.Axis.Horizontal ? rect.rect.width : rect.rect.height);
            // Example: a height of 41 with ratio 0.5 gives 20.5, which rounds to a font size of
            // 20.
            var size = Mathf.RoundToInt(height * ratio);

            // Rebuilding the parent can resize this rect and call back here, and this check stops
            // repeated rebuilds.
            if (size == previousSize) {
                return;
            }

            previousSize = size;
            text.fontSize = size;
            // Needs a parent with a RectTransform.
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform.parent.Rect());
        }
    }
}
