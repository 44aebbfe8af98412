/*
 * Caches the sprites from LoadAll beside the single sprite from Load, and Unload releases both.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Utilities.Properties
{
    /// <summary>
    /// A sprite resource; LoadAll gives every sprite sliced from the same texture.
    /// </summary>
    [Serializable]
    public class SpriteResource : ResourceReference<Sprite>
    {
        [NonSerialized]
        private Sprite[] all;

        public Sprite[] LoadAll()
        {
            // An empty result is kept as well, so the path is not searched again until Unload.
            if (all == null && !IsEmpty)
            {
                all = Resources.LoadAll<Sprite>(Path);
            }
            return all;
        }

        public override void Unload()
        {
            if (all != null)
            {
                foreach (var sprite in all)
                {
                    Resources.UnloadAsset(sprite);
                }
                all = null;
            }
            // The base then releases the single sprite and clears it.
            base.Unload();
        }
    }
}
