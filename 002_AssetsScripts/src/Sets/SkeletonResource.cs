using System;
using Assets.Scripts.Utilities.Properties;

namespace Assets.Scripts
{
    /// <summary>
    /// A Spine skeleton loaded on demand from a Resources path.
    /// </summary>
    [Serializable]
    public class SkeletonResource : ResourceReference<SkeletonDataAsset>
    {
    }
}
