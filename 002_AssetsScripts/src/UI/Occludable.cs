/*
 * Hides or shows a target object depending on whether its rectangle lies horizontally outside a
 * left-to-right world range. ApplyState works out the state, and the target is toggled only when
 * visibility changes. Enabling and disabling raise UpdateSet, and destruction raises OnDestroyed
 * before both events are cleared.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI {
    public class Occludable : MonoBehaviour {
        [SerializeField]
        private GameObject target;

        /// <summary>
        /// OnValidate fills this from the target, so it is set in the editor and kept by
        /// serialization.
        /// </summary>
        [HideInInspector][SerializeField]
        private RectTransform rect;

        public OcclusionState State { get; private set; }

        /// <summary>
        /// This starts false, so the first Visible state activates the target even if it was
        /// already active.
        /// </summary>
        private bool showing;

        public event Action OnDestroyed;
        public event Action UpdateSet;

        public void ApplyState(float left, float right) {
            DetermineState(left, right);
            SetState(State == OcclusionState.Visible);
        }

        public void SetState(bool state) {
            if (showing && !state) {
                target.SetActive(false);
                showing = false;
            } else if (!showing && state) {
                target.SetActive(true);
                showing = true;
            }
        }

        public void DetermineState(float left, float right) {
            // The state is Left when the right edge is left of the range and Right when the left
            // edge is right of it. Any overlap counts as Visible.
            if (rect.TransformPoint(rect.rect.xMax, 0, 0).x < left)
                State = OcclusionState.Left;
            else if (rect.TransformPoint(rect.rect.xMin, 0, 0).x > right)
                State = OcclusionState.Right;
            else
                State = OcclusionState.Visible;
        }

        private void OnEnable() {
            FireUpdateSet();
        }

        private void OnDisable() {
            FireUpdateSet();
        }

        public void FireUpdateSet() {
            if (UpdateSet != null) UpdateSet();
        }

        private void OnValidate() {
            if (target != null)
                rect = target.GetComponent<RectTransform>();
        }

        private void OnDestroy() {
            if (OnDestroyed != null) OnDestroyed();
            OnDestroyed = null;
            UpdateSet = null;
        }
    }
}
