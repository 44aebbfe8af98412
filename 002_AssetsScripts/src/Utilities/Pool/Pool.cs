using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Utilities.Pool
{
    /// <summary>
    /// A fixed set of reusable objects under one parent. The pool never grows: when every object
    /// is in use, the one handed out longest ago is taken back and handed out again.
    /// </summary>
    public class Pool<T> where T : Poolable
    {
        private readonly Transform parent;
        private readonly List<T> idle = new List<T>();
        private readonly List<T> active = new List<T>();

        public Pool(Transform parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Adds an object under the pool's parent. active tells whether it is in use as it is;
        /// otherwise it is deactivated and waits to be handed out.
        /// </summary>
        public void AddObject(T obj, bool active = true)
        {
            obj.GetTransform().SetParent(parent, false);
            if (active)
            {
                this.active.Add(obj);
            }
            else
            {
                obj.Deactivate();
                idle.Add(obj);
            }
        }

        /// <summary>
        /// Activates an idle object and hands it out.
        /// </summary>
        public T LoadActiveObject()
        {
            if (idle.Count == 0)
            {
                Update();
            }

            T obj;
            if (idle.Count > 0)
            {
                obj = idle[0];
                idle.RemoveAt(0);
            }
            else
            {
                obj = active[0];
                active.RemoveAt(0);
                obj.Deactivate();
            }
            obj.Activate();
            active.Add(obj);
            return obj;
        }

        public void DeactivateObject(T obj)
        {
            obj.Deactivate();
            if (active.Remove(obj))
            {
                idle.Add(obj);
            }
        }

        /// <summary>
        /// Takes back every handed-out object that is no longer active.
        /// </summary>
        public void Update()
        {
            for (int i = active.Count - 1; i >= 0; i--)
            {
                if (!active[i].IsActive())
                {
                    idle.Add(active[i]);
                    active.RemoveAt(i);
                }
            }
        }
    }
}
