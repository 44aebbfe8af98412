/*
 * Gives a press-and-release bounce to a transform some levels above this one. Press shrinks it to
 * pressScale times 0.98. Release plays the releaseScale curve over its own time span, restarting
 * if a release is already running, and then settles at scale one.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI {
    public class TapScaler : MonoBehaviour {

        [SerializeField] private int parentLevel;
        [SerializeField] private float pressScale;
        [SerializeField] private AnimationCurve releaseScale;

        private Transform parent;
        private Coroutine releaseRoutine;

        private void Awake() {
            parent = transform;
            // Walks up parentLevel parents; for example, 2 reaches the grandparent. The serialized
            // field is counted down to 0 in the process.
            while(parentLevel > 0) {
                parent = parent.parent;
                parentLevel--;
            }
        }

        public void Press() {
            parent.localScale = Vector3.one * pressScale * 0.98f;
        }

        public void Release() {
            if(releaseRoutine != null) {
                StopCoroutine(releaseRoutine);
            }

            releaseRoutine = StartCoroutine(ReleaseRoutine());
        }

        private IEnumerator ReleaseRoutine() {
            float time = 0f;
            // The curve's last key sets the duration, so the curve needs at least one key.
            float end = releaseScale[releaseScale.length - 1].time;
            while (time < end) {
                time += Time.deltaTime;
                var scale = releaseScale.Evaluate(time);
                parent.localScale = Vector3.one * scale;
                yield return 0;
            }

            parent.localScale = Vector3.one;
            // Clearing the handle lets Release tell that no bounce is running.
            releaseRoutine = null;
        }
    }
}
