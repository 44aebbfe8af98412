/*
 * Ability data with a saved rage amount; the copy constructor carries the expiry, level, state and
 * disable fields over from plain AbilityData.
 */
using System;
using NordeVex.Encryption;
using Dorlezo.Util;
using Dorlezo.Util.Store;
using Dorlezo.Util.LitJson;

namespace Dorlezo.PlayerAbilities.Abilities.Activated
{
    public class RageData : AbilityData
    {
        public RageData(AbilityData data) : base(data.ExpireTime, data.Level, data.State)
        {
            Disabled = data.Disabled;
            ReEnableTime = data.ReEnableTime;
        }

        public RageData(DateTime expireTime, int level, AbilityState state) : 
            base(expireTime, level, state){ }

        [SerializeField]
        internal float Rage { get; set; }
    }
}
