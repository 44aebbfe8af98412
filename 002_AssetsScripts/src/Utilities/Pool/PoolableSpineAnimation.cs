/*
 * Plays a pooled Spine effect and reports to Pool through IsActive: the playing flag turns false
 * when the Complete event fires or on Deactivate, and the pool's next Update then takes the object
 * back.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Utilities.Pool
{
    /// <summary>
    /// A one-shot Spine effect: each activation plays the skeleton's first animation once, and the
    /// effect stays in use until that animation completes.
    /// </summary>
    [RequireComponent(typeof(SkeletonAnimation))]
    public class PoolableSpineAnimation : MonoBehaviour, Poolable
    {
        private bool playing;

        public void Activate()
        {
            gameObject.SetActive(true);
            var skeletonAnimation = GetComponent<SkeletonAnimation>();
            // Without an animation state yet, playing stays false, so the pool can take the object
            // back at its next Update.
            playing = skeletonAnimation.state != null;
            if (!playing)
            {
                return;
            }
            // Removing first keeps a single handler however often the object is activated again.
            skeletonAnimation.state.Complete -= OnComplete;
            skeletonAnimation.state.Complete += OnComplete;
            var first = skeletonAnimation.skeletonDataAsset.GetSkeletonData(true).Animations.First();
            skeletonAnimation.state.SetAnimation(0, first, false);
        }

        private void OnComplete(Spine.AnimationState state, int trackIndex, int loopCount)
        {
            playing = false;
        }

        public void Deactivate()
        {
            playing = false;
            gameObject.SetActive(false);
        }

        public bool IsActive()
        {
            return playing && gameObject.activeSelf;
        }

        public Transform GetTransform()
        {
            return transform;
        }
    }
}
