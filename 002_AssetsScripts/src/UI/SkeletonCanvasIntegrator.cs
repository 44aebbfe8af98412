/*
 * Copies a CanvasGroup's alpha onto a Spine skeleton's alpha so the skeleton fades along with the
 * surrounding UI. Start, OnEnable, animation-property updates and canvas-group changes all go
 * through UpdateAlpha, which skips the write when alpha has moved by less than 0.01.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI
{
    [RequireComponent(typeof(SpineAnimation))]
    public class SkeletonCanvasIntegrator : UIBehaviour
    {
        #region SERIALIZED FIELDS

        [SerializeField] private CanvasGroup canvas;

        #endregion

        #region FIELDS

        private SkeletonAnimation spine;
        private float previousAlpha;

        #endregion


        protected override void Start() {
            UpdateAlpha();
        }

        protected override void OnEnable() {
            spine = GetComponent<SkeletonAnimation>();
            // -1 lies outside the 0..1 alpha range, so the first UpdateAlpha after enabling always
            // passes the change check.
            previousAlpha = -1f;
            UpdateAlpha();
        }

        protected override void OnDidApplyAnimationProperties() {
            UpdateAlpha();
        }

        protected override void OnCanvasGroupChanged() {
            UpdateAlpha();
        }

        private void UpdateAlpha() {
            // When the skeleton is not built yet nothing is written, and a later callback retries.
            if (spine == null || spine.Skeleton == null) { return; }
            var alpha = canvas.alpha;
            if (Math.Abs(previousAlpha - alpha) < 0.01f) { return; }
            previousAlpha = alpha;
            spine.Skeleton.A = alpha;
        }
    }

}
