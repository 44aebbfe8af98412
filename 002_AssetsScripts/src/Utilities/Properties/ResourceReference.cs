using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Utilities.Properties
{
    /// <summary>
    /// A reference to an asset under a Resources folder, kept as its path so the asset is loaded
    /// only when asked for and can be released again. A concrete subclass per T lets Unity
    /// serialize it.
    /// </summary>
    [Serializable]
    public class ResourceReference<T> where T : Object
    {
        [SerializeField]
        private string path;

        [NonSerialized]
        private T loaded;

        public string Path
        {
            get { return path; }
        }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(path); }
        }

        /// <summary>
        /// Loads the asset on the first call after construction or Unload; later calls return the
        /// same object.
        /// </summary>
        public T Load()
        {
            if (loaded == null && !IsEmpty)
            {
                loaded = Resources.Load<T>(path);
            }
            return loaded;
        }

        /// <summary>
        /// Releases the loaded asset; anything taken from it has to be loaded again.
        /// </summary>
        public virtual void Unload()
        {
            if (loaded != null && !(loaded is GameObject) && !(loaded is Component))
            {
                Resources.UnloadAsset(loaded);
            }
            loaded = null;
        }

        /// <summary>
        /// Two references are equal when they name the same resource.
        /// </summary>
        public bool ResourceEquals(ResourceReference<T> other)
        {
            return other != null && path == other.path;
        }
    }
}
