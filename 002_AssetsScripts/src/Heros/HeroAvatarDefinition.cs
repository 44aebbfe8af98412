/*
 * Asset describing one hero: name, icon, display character, projectile setup, attributes, death
 * timer, attack rate and sorting data, read through properties that serve both the hero and store
 * interfaces. Most properties return serialized fields directly, while InitialCost and BalanceID
 * are set from outside at runtime. Two definitions count as equal when their hero names match.
 */
using System;
using Assets.Scripts.Heros.HeroStrikeEffects;
using Assets.Scripts.Sets;
using Assets.Scripts.Store;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Properties;
using Dorlezo.GameMath;
using Dorlezo.Heros;
using Dorlezo.Heros.Attributes;
using Dorlezo.Util;
using UnityEngine;

namespace Assets.Scripts.Heros
{
    [CreateAssetMenu(menuName = "Data/Heros/Avatar")]
    public sealed class HeroAvatarDefinition : SerializableObject, IHeroDefinition, IStoreDefinition
    {
        [SerializeField]
        private string heroName;

        [SerializeField]
        private Sprite icon;

        [SerializeField]
        private CharacterDisplayDefinitionResource character;

        [SerializeField]
        private bool straightProjectile;

        [SerializeField]
        private SkeletonResource m_spine_projectile;

        [SerializeField]
        private string description;

        [SerializeField]
        private AttributeDefinition[] attributes;

        [SerializeField]
        private UnityTimeSpan deathTimer;

        /// <summary>
        /// Defaults to 0.25, which is one attack every four seconds.
        /// </summary>
        [SerializeField]
        private float attacksPerSecond = 0.25f;

        [SerializeField]
        private float attackTime;

        [SerializeField]
        private string sortingLayer;

        [SerializeField]
        private int sortingOrder;

		[SerializeField]
		private float projectileSpeed;

		[SerializeField]
		private HeroStrikeDefinition projectileStrike;

        [SerializeField]
        private HeroPosition position;

        public override string Name
        {
            get { return heroName; }
        }

        public string SpineSortingLayer
        {
            get { return sortingLayer; }
        }

        public int SpineSortingOrder
        {
            get
            {
                // Only valid for heroes not positioned on GROUND; reading it for a ground hero
                // trips the assertion.
                Assert.False(position == HeroPosition.GROUND, "Sorting order should be determined automatically!");
                return sortingOrder;
            }
        }

        public Sprite StoreIcon
        {
            get { return icon; }
        }

        public BigInteger InitialCost { get; set; }

        public float AttacksPerSecond
        {
            get { return attacksPerSecond; }
        }

        public HeroAttributeDefinition[] Attributes
        {
            get { return attributes; }
        }

        /// <summary>
        /// Returns the same array as Attributes, typed as AttributeDefinition so callers can reach
        /// Name, Icon and the damage values.
        /// </summary>
        public AttributeDefinition[] WrappedAttributes
        {
            get { return attributes; }
        }

        public TimeSpan DeathTimer
        {
            // Converted from the serialized span on every read.
            get { return deathTimer.ToTimeSpan(); }
        }

        public string Description
        {
            get { return description; }
        }

        public SkeletonResource Projectile
        {
            get { return m_spine_projectile; }
        }

        public CharacterDisplayDefinitionResource Character
        {
            get { return character; }
        }

        public int BalanceID { get; set; }

		public float ProjectileSpeed {
			get { return projectileSpeed; }
		}

		public HeroStrikeDefinition ProjectileStrike {
			get { return projectileStrike; }
		}

        public HeroPosition Position
        {
            get { return position; }
        }

        public bool StraightProjectile
        {
            get { return straightProjectile; }
        }

        private bool Equals(HeroAvatarDefinition other) {
            // Equality rests on heroName alone, so two assets with the same name are equal.
            // GetHashCode matches this and uses 0 for a null name.
            return string.Equals(heroName, other.heroName);
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            return obj is HeroAvatarDefinition && Equals((HeroAvatarDefinition) obj);
        }

        public override int GetHashCode() {
            return (heroName != null ? heroName.GetHashCode() : 0);
        }
    }
}
