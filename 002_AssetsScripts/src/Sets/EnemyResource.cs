/*
 * A serializable resource reference whose target type is EnemyDefinition, for inspector fields
 * that point at enemy assets.
 */
using System;
using Assets.Scripts.Utilities.Properties;

namespace Assets.Scripts.Sets
{
    [Serializable]
    public class EnemyResource : ResourceReference<EnemyDefinition> { }
}
