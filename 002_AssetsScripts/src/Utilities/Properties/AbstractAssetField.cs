using System;
using UnityEngine;

namespace Assets.Scripts.Utilities.Properties
{
    /// <summary>
    /// A serialized reference to an asset of type T or any of its subclasses; a concrete subclass
    /// per T lets Unity serialize it.
    /// </summary>
    [Serializable]
    public abstract class AbstractAssetField<T> where T : ScriptableObject
    {
        [SerializeField]
        private T asset;

        /// <summary>
        /// Null when no asset is assigned.
        /// </summary>
        public T Asset
        {
            get { return asset; }
        }
    }
}
