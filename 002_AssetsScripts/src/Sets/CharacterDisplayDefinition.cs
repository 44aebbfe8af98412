/*
 * Inspector data describing how to show a character: a display name, a Spine skeleton asset, an
 * animation-name prefix and a skin name. The skeleton and prefix are read-only at runtime, while
 * name and skin can be changed.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Sets {
    [Serializable]
    public class CharacterDisplayDefinition {
        #region Inspector

        [SerializeField]
        private string           name;

        [SerializeField]
        private SkeletonDataAsset skeleton;

        [SerializeField]
        private string            animationPrefix;

        [SerializeField]
        private string            skinName;

        #endregion

        public SkeletonDataAsset Skeleton        => skeleton;
        public string            AnimationPrefix => animationPrefix;

        public string SkinName {
            get { return skinName; }
            set { skinName = value; }
        }

        public string Name {
            get { return name; }
            set { name = value; }
        }
    }
}
