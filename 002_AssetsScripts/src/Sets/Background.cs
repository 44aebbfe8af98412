/*
 * Names the four sprite resources that make up a level backdrop. The two middle resources each
 * hold several sprites: index 0 serves as the cliff and index 1 as the cover, so each needs at
 * least two. Every getter calls Load or LoadAll, and Unload releases all four.
 */
using System;
using Assets.Scripts.Utilities.Properties;
using UnityEngine;

namespace Assets.Scripts.Sets {
    [Serializable]
    public class Background {
        #region Inspector
        
        [SerializeField]
        private SpriteResource back, front, leftMiddle, rightMiddle;

        #endregion

        public Sprite RightCliff { get { return rightMiddle.LoadAll()[0]; } }
        public Sprite LeftCliff  { get { return leftMiddle.LoadAll()[0]; } }
        public Sprite Front      { get { return front.Load(); } }
        public Sprite Back       { get { return back.Load(); } }
        public Sprite LeftCover  { get { return leftMiddle.LoadAll()[1]; } }
        public Sprite RightCover { get { return rightMiddle.LoadAll()[1]; } }

        public void Unload() {
            back.Unload();
            front.Unload();
            leftMiddle.Unload();
            rightMiddle.Unload();
        }
    }
}
