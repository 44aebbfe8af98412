using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace Assets.Scripts.UI.PlayerShop
{
    /// <summary>
    /// Shows a sprite on a slot of the skeleton on this object: a child sprite that follows the
    /// slot's bone (of the same name). Attaching again to the slot replaces the sprite.
    /// </summary>
    public class SpriteAttacher : MonoBehaviour
    {
        private readonly Dictionary<string, SpriteRenderer> attached = new Dictionary<string, SpriteRenderer>();

        public void Attach(Sprite sprite, string slotName)
        {
            SpriteRenderer target;
            if (!attached.TryGetValue(slotName, out target) || target == null)
            {
                var child = new GameObject(slotName);
                child.transform.SetParent(transform, false);
                var follower = child.AddComponent<BoneFollower>();
                follower.skeletonRenderer = GetComponent<SkeletonRenderer>();
                follower.boneName = slotName;
                target = child.AddComponent<SpriteRenderer>();
                attached[slotName] = target;
            }
            target.sprite = sprite;
        }
    }
}
