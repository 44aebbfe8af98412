/*
 * Same shape as CharacterDisplayDefinition, except the skeleton is referenced through a
 * SkeletonResource rather than a SkeletonDataAsset directly. Name and skin name remain settable at
 * runtime, while the skeleton reference and animation prefix come only from serialized data.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Sets {
    [Serializable]
    public class CharacterDisplayDefinitionResource {
        #region Inspector

        [SerializeField]
        private               string           name;

        [SerializeField]
        private                SkeletonResource skeleton;

        [SerializeField]
        private                string           animationPrefix;

        [SerializeField]
        private                string           skinName;

        #endregion

        public SkeletonResource Skeleton        { get { return skeleton; } }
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
