/*
 * A serializable Unity event carrying an enemy definition, so listeners can be wired in the
 * inspector.
 */
using System;
using UnityEngine.Events;

namespace Assets.Scripts.Sets
{
    [Serializable]
    public class EnemyEvent : UnityEvent<EnemyDefinition> { }
}
