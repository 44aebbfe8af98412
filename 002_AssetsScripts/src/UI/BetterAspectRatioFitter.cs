/*
 * Acts as a layout element that asks for a preferred width of height × aspectRatio in
 * HeightControlsWidth mode, or a preferred height of width × aspectRatio in WidthControlsHeight
 * mode. It reports -1 for every other value, so the layout ignores those. It marks its layout for
 * rebuild whenever its size, parent, enabled state or animated properties change.
 */
using System.Collections;
using Assets.Scripts.Utilities.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AspectMode = UnityEngine.UI.AspectRatioFitter.AspectMode;

namespace Assets.Scripts.UI {
	[ExecuteInEditMode]
	public class BetterAspectRatioFitter : UIBehaviour, ILayoutElement {
		[SerializeField]
		private AspectMode mode;

		[SerializeField]
		private float aspectRatio;

		protected override void Start() {
			SetDirty();
			// The layout is marked dirty now and again one frame later, since yield return 0
			// resumes on the next frame.
			StartCoroutine(SetDirtyNextFrame());
		}

		private IEnumerator SetDirtyNextFrame() {
			yield return 0;
			SetDirty();
		}

		public void CalculateLayoutInputHorizontal() {}

		public void CalculateLayoutInputVertical() {}

		public float minWidth {
			get { return -1; }
		}

		public float preferredWidth {
			get { return mode == AspectMode.HeightControlsWidth
				? this.Rect().rect.height * aspectRatio
				: -1; }
		}

		public float flexibleWidth {
			get { return -1; }
		}

		public float minHeight {
			get { return -1; }
		}

		public float preferredHeight {
			// For example, a width of 200 with aspectRatio 0.5 gives a preferred height of 100.
			get { return mode == AspectMode.WidthControlsHeight
				? this.Rect().rect.width * aspectRatio
				: -1; }
		}

		public float flexibleHeight {
			get { return -1; }
		}

		public int layoutPriority {
			// A priority of 1 lets these values win over layout elements on the same object that
			// report a lower priority.
			get { return 1; }
		}

		protected override void OnEnable() {
			base.OnEnable();
			SetDirty();
		}

		protected override void OnTransformParentChanged() {
			SetDirty();
		}

		protected override void OnDisable() {
			SetDirty();
			base.OnDisable();
		}

		protected override void OnDidApplyAnimationProperties() {
			SetDirty();
		}

		protected override void OnBeforeTransformParentChanged() {
			SetDirty();
		}

		protected override void OnRectTransformDimensionsChange() {
			SetDirty();
		}

		protected void SetDirty() {
			if(!IsActive()) {
				return;
			}
			LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
		}
	}
}
