/*
 * Renders a background once into a cached canvas, then clears the images and unloads the
 * background's sprites.
 */
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Sets {
    public class BackgroundApplicator : MonoBehaviour {
        #region Inspector
        
        [SerializeField]
        private     Image back, front, leftCover, rightCover, leftCliff, rightCliff;

        [SerializeField]
        private CachingCanvas backgroundCache;

        #endregion

        public void Apply(Background background) {
            back.sprite       = background.Back;
            front.sprite      = background.Front;
            leftCover.sprite  = background.LeftCover;
            rightCover.sprite = background.RightCover;
            leftCliff.sprite  = background.LeftCliff;
            rightCliff.sprite = background.RightCliff;
            
            // Must run after all six sprites are assigned and before they are cleared. The images
            // are emptied right after this and the background's resources unloaded, so a call
            // placed later would capture blank images.
            backgroundCache.CacheCanvas();
            
            back.sprite       = null;
            front.sprite      = null;
            leftCover.sprite  = null;
            rightCover.sprite = null;
            leftCliff.sprite  = null;
            rightCliff.sprite = null;

            background.Unload();
        }
    }
}
