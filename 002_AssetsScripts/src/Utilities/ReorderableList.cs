using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    /// <summary>
    /// A list the inspector can reorder; a concrete subclass per T lets Unity serialize it.
    /// </summary>
    [Serializable]
    public class ReorderableList<T>
    {
        [SerializeField]
        private List<T> list = new List<T>();

        public List<T> List
        {
            get { return list; }
        }
    }
}
