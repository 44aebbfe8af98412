using UnityEngine;

namespace Assets.Scripts.Utilities.Pool
{
    /// <summary>
    /// A pooled object that is in use while its GameObject is active, so deactivating itself (for
    /// example at the end of its animation) returns it to the pool.
    /// </summary>
    public class PoolableGameObject : MonoBehaviour, Poolable
    {
        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        public bool IsActive()
        {
            return gameObject.activeSelf;
        }

        public Transform GetTransform()
        {
            return transform;
        }
    }
}
