/*
 * Forces an immediate layout rebuild of this object's RectTransform. If the object is inactive or
 * disabled, enqueued defers the rebuild until the next OnEnable.
 */
namespace Assets.Scripts.UI {
    using UnityEngine;
    using UnityEngine.UI;

    public class LayoutRebuildTool : MonoBehaviour {
        private bool enqueued;

        public void Rebuild() {
            if (gameObject.activeInHierarchy && enabled) {
                Trigger();
            } else {
                enqueued = true;
            }

        }

        private void OnEnable() {
            if (enqueued) {
                Trigger();
            }
        }

        private void Trigger() {
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
            enqueued = false;
        }
    }
}
