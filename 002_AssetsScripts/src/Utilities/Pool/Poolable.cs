using UnityEngine;

namespace Assets.Scripts.Utilities.Pool
{
    /// <summary>
    /// An object a Pool hands out and takes back. IsActive stays true while the object is in use;
    /// once it turns false the pool's next Update takes the object back.
    /// </summary>
    public interface Poolable
    {
        void Activate();
        void Deactivate();
        bool IsActive();
        Transform GetTransform();
    }
}
