using System;
using UnityEngine;

namespace Assets.Scripts.Utilities.WorldLayer
{
    /// <summary>
    /// Maps a world position to a sprite sorting order: the lower on screen (nearer), the higher
    /// the order, so nearer things draw on top. The far and near marks in the scene give the height
    /// of backLayer and frontLayer; heights between are interpolated and heights outside clamped.
    /// </summary>
    public class WorldLayerer : MonoBehaviour
    {
        [SerializeField]
        private Transform far;
        [SerializeField]
        private Transform near;
        [SerializeField]
        private int backLayer;
        [SerializeField]
        private int frontLayer = 100;

        private static WorldLayerer instance;
        private static Action onLayererReady;

        /// <summary>
        /// Raised once the scene's layerer has started; a handler added after that runs at once.
        /// </summary>
        public static event Action OnLayererReady
        {
            add
            {
                if (instance != null) value();
                else onLayererReady += value;
            }
            remove { onLayererReady -= value; }
        }

        private void Start()
        {
            instance = this;
            var handlers = onLayererReady;
            onLayererReady = null;
            if (handlers != null) handlers();
        }

        private void OnDestroy()
        {
            if (instance == this) instance = null;
        }

        /// <summary>
        /// Valid once the layerer has started.
        /// </summary>
        public static int GetLayer(Vector3 worldPos)
        {
            float farY = instance.far.position.y;
            float nearY = instance.near.position.y;
            float t = Mathf.Clamp01((worldPos.y - farY) / (nearY - farY));
            return Mathf.RoundToInt(Mathf.Lerp(instance.backLayer, instance.frontLayer, t));
        }
    }
}
