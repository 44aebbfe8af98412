/*
 * Sets the sorting layer of the Renderer on the same object by name.
 */
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    [RequireComponent(typeof(Renderer))]
    public class LayerSetter : MonoBehaviour
    {
        private Renderer r;

        private void Awake()
        {
            r = GetComponent<Renderer>();
        }

        public void SetLayer(string layer)
        {
            // Covers SetLayer being called before Awake has run, such as on an inactive object, by
            // caching the renderer first.
            if (r == null)
                Awake();

            r.sortingLayerName = layer;
        }
    }
}
