/*
 * Object pool on a GameObject. Start fills a Pool<Poolable> with poolSize prefab instances and
 * begins a loop that calls pool.Update every updatePeriod seconds while the object is active.
 * Spawn takes an active object from the pool and moves it to the given position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Utilities.Pool
{
    public class GenericPool : MonoBehaviour
    {
        [SerializeField] private int poolSize;
        [SerializeField] private float updatePeriod;
        [SerializeField] private GameObject prefab;

        private Pool<Poolable> pool;

        private void Start()
        {
            pool = new Pool<Poolable>(transform);

            for (int i = 0; i < poolSize; i++)
            {
                var go = Instantiate(prefab);
                // The prefab must carry a Poolable component for this cast to yield an object to
                // pool.
                var p = (Poolable) go.GetComponent(typeof(Poolable));
                pool.AddObject(p);
            }

            StartCoroutine(UpdateLoop());
        }

        private void OnEnable()
        {
            // Deactivation stops the loop, so it starts again once the pool is active again.
            if (pool != null)
                StartCoroutine(UpdateLoop());
        }

        public void Spawn(Vector3 position)
        {
            // Valid only after Start has created the pool.
            var o = pool.LoadActiveObject();
            o.GetTransform().position = position;
        }

        private IEnumerator UpdateLoop()
        {
            while (gameObject.activeInHierarchy)
            {
                // Waits before each update, so the first pool update comes one period after the
                // loop starts.
                yield return new WaitForSeconds(updatePeriod);
                pool.Update();
            }
        }


    }
}
