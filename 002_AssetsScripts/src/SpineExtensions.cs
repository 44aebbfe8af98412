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

        /// <summary>
        /// Puts on the named skin's attachments over what the skeleton shows, leaving the slots that
        /// skin does not cover as they are, so several partial skins can be worn together.
        /// </summary>
        public static void PseudoSetSkin(this Skeleton skeleton, string skinName)
        {
            foreach (var attachment in skeleton.Data.FindSkin(skinName).Attachments)
            {
                skeleton.SetAttachment(attachment.Key, attachment.Value);
            }
        }
    }
}
