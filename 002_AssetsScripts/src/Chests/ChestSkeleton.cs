/*
 * Serializable Spine visuals for a chest: the skeleton data asset, a skin, and the idle, open and
 * opened animation names.
 */
using System;
using Spine.Unity;
using UnityEngine;

namespace Assets.Scripts.Chests
{
    [Serializable]
    public class ChestSkeleton
    {
        [SerializeField]
        private SkeletonDataAsset asset;

        /// <summary>
        /// dataField skeleton.asset points the editor's skin and animation pickers at this asset
        /// through the owning field named skeleton, as in ChestDefinition.
        /// </summary>
        [SpineSkin(dataField = "skeleton.asset")]
        [SerializeField]
        private string skeletonSkin;

        [SerializeField]
        [SpineAnimation(dataField = "skeleton.asset")]
        private string idleAnimation;

        [SpineAnimation(dataField = "skeleton.asset")]
        [SerializeField]
        private string openAnimation;

        [SpineAnimation(dataField = "skeleton.asset")]
        [SerializeField]
        private string openedAnimation;

        public string SkeletonSkin
        {
            get { return skeletonSkin; }
        }

        public string IdleAnimation
        {
            get { return idleAnimation; }
        }

        public SkeletonDataAsset Asset
        {
            get { return asset; }
        }

        public string OpenAnimation
        {
            get { return openAnimation; }
        }

        public string OpenedAnimation
        {
            get { return openedAnimation; }
        }
    }
}
