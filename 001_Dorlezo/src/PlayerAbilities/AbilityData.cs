/*
 * Holds an ability's saved state: level, lifecycle state, the server time when its current phase
 * ends, and when a disable lifts. Level sits in a protected integer marked for serialization.
 * Prestige puts expiry, state and level back to the locked defaults.
 */
using System;
using NordeVex.Encryption;
using Dorlezo.Timing;
using Dorlezo.Util.Store;
using Dorlezo.Util.LitJson;

namespace Dorlezo.PlayerAbilities
{
    public class AbilityData
    {
        public AbilityData(DateTime expireTime, int level, AbilityState state):this()
        {
            ExpireTime = expireTime;
            this.level = level;
            State = state;
        }

        private AbilityData()
        {
        }

        public DateTime ExpireTime { get; internal set; }

        [SerializeField]
        private ProtectedInt level;

        public int Level
        {
            get { return level; }
            internal set { level = value; }
        }

        public AbilityState State { get; internal set; }

        public DateTime ReEnableTime { get; internal set; }
        public bool Disabled { get; internal set; }

        public float TimeRemaining
        {
            get
            {
                // Seconds until ExpireTime on server time; the value is negative once that time
                // has passed.
                return (float)(ExpireTime - Time.ServerNow).TotalSeconds;
            }
        }

        public static AbilityData Default
        {
            get
            {
                return new AbilityData(DateTime.MaxValue, 1, AbilityState.LOCKED);
            }
        }

        internal void Prestige()
        {
            var def = Default;
            ExpireTime = def.ExpireTime;
            State = def.State;
            // Disabled and ReEnableTime are left as they are.
            level = def.Level;
        }
    }
}
