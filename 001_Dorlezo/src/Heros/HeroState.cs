/*
 * Saved progress for one hero: level and timer live in protected number wrappers and are exposed
 * as a plain int and float, alongside unlock, life, evolution, attribute and respawn data.
 */
namespace Dorlezo.Heros
{
    using NordeVex.Encryption;
    using System;
    using Dorlezo.GameMath;
    using Dorlezo.Util;
    using Dorlezo.Util.LitJson;

    public class HeroState
    {
        [SerializeField]
        private ProtectedInt level = 0;

        [SerializeField]
        private ProtectedDouble time = 0;

        public bool Unlocked
        {
            get;
            internal set;
        }

        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        public bool Alive
        {
            get;
            internal set;
        }

        /// <summary>
        /// The timer is stored as a double and narrowed to a float on read.
        /// </summary>
        public float Time
        {
            get { return (float)(double)time; }
            set { time = value; }
        }

        public int EvolutionCount
        {
            get;
            internal set;
        }

        public int NextAttributeIndex
        {
            get;
            internal set;
        }
        public DateTime RespawnTime
        {
            get;
            internal set;
        }
        public DateTime DeathTime
        {
            get;
            internal set;
        }
        public HeroAttributeState[] AttributeStates { get; internal set; }

        /// <summary>
        /// Returns the hero to a fresh, locked, living state and relocks every attribute.
        /// AttributeStates must already be set, since the loop reads its Length.
        /// </summary>
        public void Prestige()
        {
            Level = 0;
            Alive = true;
            Unlocked = false;
            Time = 0;
            EvolutionCount = 0;
            NextAttributeIndex = 0;
            RespawnTime = DateTime.MinValue;
            DeathTime = DateTime.MinValue;
            for (int i = 0; i < AttributeStates.Length; i++)
            {
                AttributeStates[i].Unlocked = false;
            }
        }

        /// <summary>
        /// Returns a new instance on every read, so callers never share one. AttributeStates is
        /// left unset here; HeroManager.GetHeroState fills it.
        /// </summary>
        public static HeroState Default
        {
            get
            {
                return new HeroState
                {
                    Level = 0,
                    Alive = true,
                    Unlocked = false
                };
            }
        }
    }
}
