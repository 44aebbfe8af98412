using Assets.Scripts.Utilities.WorldLayer;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    /// <summary>
    /// Holds a serialized layer mask and runs in edit mode as well as play mode.
    /// </summary>
    [ExecuteInEditMode]
    public class CanvasLayerHider : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.LayerMask effectLayers;
    }
}
