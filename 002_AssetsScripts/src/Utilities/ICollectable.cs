/*
 * Abstract poolable base whose subclasses define collection on a click and on close.
 */
using Assets.Scripts.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public abstract class ICollectable : PoolableObject
    {
        public abstract void collectOnClick();

        public abstract void collectOnClose();
    }
}
