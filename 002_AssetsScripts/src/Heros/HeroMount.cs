/*
 * Marks a scene spot for one hero definition; HeroDisplay places that hero's avatar here, and
 * HeroController plays the mount type's name as the gravestone animation.
 */
using UnityEngine;

namespace Assets.Scripts.Heros
{
	public class HeroMount : MonoBehaviour
	{
        [SerializeField]
        private HeroAvatarDefinition hero;
        
        public HeroAvatarDefinition Hero
        {
            get { return hero; }
        }

        [SerializeField]
        private HeroMountType type;

        public HeroMountType MountType
        {
            get { return type; }
        }

        public enum HeroMountType
        {
            FLYING,
            CLIFF,
            GROUND
        }
    }

}
