/*
 * Turns activation into one delayed hit. ActivateEffect sets an AlarmClock alarm for DamageDelay
 * seconds. Strike then deals Effect times the player's tap damage at that moment to whatever enemy
 * exists, and the hit is counted as tap damage.
 */
using System;

using Dorlezo.GameMath;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.Player;
using Dorlezo.Timing;
using Dorlezo.Util;

namespace Dorlezo.PlayerAbilities.Abilities.Activated
{
    /// <summary>
    /// Ability that strikes the enemy once, DamageDelay seconds after it is used, for Effect times
    /// the tap damage.
    /// </summary>
    public class DamageEnemyAbility : PlayerAbility
    {
        public DamageEnemyAbility(IDamageEnemyAbility def, AbilityData data) : base(def, data)
        {
        }

        /// <summary>
        /// The constructor only accepts IDamageEnemyAbility, which is what lets this cast hold.
        /// </summary>
        private IDamageEnemyAbility Def { get { return (IDamageEnemyAbility)Definition; } }

        protected override void ActivateEffect()
        {
            AlarmClock.SetAlarm(TimeSpan.FromSeconds(Def.DamageDelay), Strike);
        }

        private void Strike()
        {
            // The enemy may have died during the delay, in which case there is nothing to hit and
            // the strike is dropped.
            if (!EnemyManager.EnemyExists)
                return;

            BigInteger tap = ManagerPack.GetManager<PlayerManager>().TapDamageAttribute.CurrentLevelValue;
            EnemyManager.damageEnemy(BigInteger.MultiplyFloating(tap, Effect), false, DamageSource.PLAYER_TAP, 1f);
        }

        /// <summary>
        /// There is nothing to undo here, and the pending alarm is not cancelled, so the strike
        /// still lands after deactivation.
        /// </summary>
        protected override void DeactivateEffect()
        {
        }

        public override string Describe()
        {
            return RawDescribe() + "x DPT";
        }

        public override string RawDescribe()
        {
            return Effect.ToString("F0");
        }

        public override string DescribeDifference()
        {
            double diff = calculateLevelValue(Data.Level + 1) - calculateLevelValue(Data.Level);
            return "+" + Math.Round(diff, 2).ToString("N2") + "x";
        }
    }
}
