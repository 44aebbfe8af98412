/*
 * A serializable resource reference whose target type is LevelSet, used for inspector fields.
 */
using System;
using Assets.Scripts.Utilities.Properties;

namespace Assets.Scripts.Sets
{
    [Serializable]
    public class LevelSetResource : ResourceReference<LevelSet>
    {
    }
}
