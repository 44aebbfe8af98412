/*
 * Keeps a pool of prefab instances under a parent and places one at the requested position on each
 * Spawn. A coroutine calls the pool's Update every updatePeriod while the object stays active.
 */
using Assets.Scripts.Utilities.Extensions;
using Assets.Scripts.Utilities.Pool;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Effects
{
    public class PositionSpawner : MonoBehaviour
    {
        [SerializeField]
        private GameObject prefab;
        [SerializeField]
        private int poolSize;
        [SerializeField]
        private Transform parent;
        [SerializeField]
        private float updatePeriod;

        private Assets.Scripts.Utilities.Pool.Pool<PoolableGameObject> pool;

        private void Start()
        {
            pool = new Pool<PoolableGameObject>(parent);

            for (int i = 0; i < poolSize; ++i)
            {
                // Fills the pool up front with poolSize instances.
                pool.AddObject(prefab.CreateInstance<PoolableGameObject>(), false);
            }

            
            StartCoroutine(PoolUpdate());
        }

        public void Spawn(Vector2 position)
        {
            var obj = pool.LoadActiveObject();
            obj.transform.position = position;
        }

        private IEnumerator PoolUpdate()
        {
            // The loop ends once the object is inactive, and only Start starts it.
            while (gameObject.activeInHierarchy)
            {
                pool.Update();
                yield return new WaitForSeconds(updatePeriod);
            }
        }
    }
}
