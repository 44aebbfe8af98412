/*
 * Asset pairing a strike's Spine animation with its sound; HeroStrikePool loads the animation into
 * each pooled instance and gives the clip to its AudioSource.
 */
using Assets.Scripts.Utilities;
using UnityEngine;

namespace Assets.Scripts.Heros.HeroStrikeEffects
{
    [CreateAssetMenu(menuName = "Data/Heros/Strike")]
    public class HeroStrikeDefinition : SerializableObject
    {

        [SerializeField]
        private SkeletonResource animation;

        [SerializeField]
        private AudioClip clip;

        public SkeletonResource Animation
        {
            get { return animation; }
        }

        public AudioClip Clip
        {
            get { return clip; }
        }
        
    }
}
