using Spine;

namespace Assets.Scripts
{
    /// <summary>
    /// Shortcuts on spine-unity components used across the scripts.
    /// </summary>
    public static class SpineExtensions
    {
        /// <summary>
        /// Forgets the animation set on the component, so the next Reset starts with none.
        /// </summary>
        public static void ClearAnimation(this SkeletonAnimation animation)
        {
            animation.AnimationName = null;
        }

        /// <summary>
        /// Puts the skeleton back to its setup pose and default skin, keeping the animation state
        /// and what plays on it.
        /// </summary>
        public static void ResetSkeleton(this SkeletonAnimation animation)
        {
            if (animation.skeletonDataAsset != null)
            {
                animation.skeleton = new Skeleton(animation.skeletonDataAsset.GetSkeletonData(false));
            }
        }
    }
}
