/*
 * Base class for player abilities that runs the state machine from LOCKED to READY, ACTIVE,
 * COOLDOWN and back to READY, plus TRANSIENT_ACTIVE for temporary copies. Timing rests on
 * Data.ExpireTime, which update compares with server time when the manager ticks it. activate and
 * deactivate set the next expiry and call the subclass hooks ActivateEffect and DeactivateEffect.
 * Effect and Cost come from the definition's scaling and are recomputed on level changes and cost
 * multiplier changes. State changes fire OnStateChange and OnStateChangeT.
 */
using Dorlezo.Util;
using Dorlezo.Util.LitJson;
using Dorlezo.Util.Store;

using System;

using Dorlezo.Balance;
using Dorlezo.Timing;
using Dorlezo.Management;
using Dorlezo.GameMath;
using Dorlezo.Managers;

namespace Dorlezo.PlayerAbilities
{
    public abstract class PlayerAbility
    {
        public DockyardEvent OnStateChange;
        public DockyardEvent<PlayerAbility> OnStateChangeT;
        public DockyardEvent OnProgressChange;

        public DockyardEvent OnActivate;
        public DockyardEvent OnDeActivate;

        public PlayerAbility(IAbilityDefinition def, AbilityData data)
        {
            OnStateChange = new DockyardEvent();
            OnStateChangeT = new DockyardEvent<PlayerAbility>();
            OnProgressChange = new DockyardEvent();
            OnActivate = new DockyardEvent();
            OnDeActivate = new DockyardEvent();

            // Data and Definition are set before CalculateEffect, which reads both.
            Data = data;
            Definition = def;

            costMultiplier.OnValueChange.StrippedEvent += CalculateEffect;
            CalculateEffect();

            // A disable saved with the data does not survive construction.
            data.Disabled = false;
        }

        public AbilityData Data { get; private set; }

        public IAbilityDefinition Definition { get; private set; }

        private readonly DynamicValue<float> durationMultiplier = Registry.GetValue<float>("player.abilities.duration-multiplier");
        private readonly DynamicValue<float> cooldownMultiplier = Registry.GetValue<float>("player.abilities.cooldown-multiplier");
        private readonly DynamicValue<float> costMultiplier = Registry.GetValue<float>("player.abilities.cost-multiplier");

        public virtual void Prestige()
        {
            // Forcing expiry and ticking once ends an active ability through deactivate, so its
            // effect is removed, and moves an ability on cooldown back to READY before the data is
            // reset.
            this.Data.ExpireTime = Time.ServerNow;
            update();

            // Persistent abilities keep their level and state; the others return to locked level
            // 1, and Effect and Cost are recomputed.
            if (Definition.PersistThroughPrestige)
                return;

            Data.Prestige();
            CalculateEffect();
        }

        #region status

        public virtual float PercentRemaining
        {
            get
            {
                // Capped at 1 because the active expiry also includes the start delay, e.g.
                // duration 30, multiplier 1, delay 2 and 31 seconds left give 1.
                if (IsActive) return Math.Min(Data.TimeRemaining / (Definition.Duration * (float)durationMultiplier), 1);
                else if (IsOnCooldown) return Data.TimeRemaining / (Definition.Cooldown * (float)cooldownMultiplier);
                
                else return 0;
            }
        }

        public virtual string TimerText
        {
            get
            {
                float amount = Data.TimeRemaining;
                // The clamp hides the start delay, so the timer never shows more than the scaled
                // duration.
                if (IsActive) amount = Math.Min(amount, Definition.Duration * (float)durationMultiplier);

                // e.g. 3725 seconds format as 01:02:05 and 125 seconds as 02:05.
                TimeSpan span = TimeSpan.FromSeconds(amount);

                // The hours count the whole time, so times of a day or more keep their days.
                if (span.TotalHours < 1)
                    return string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
                else
                    return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)span.TotalHours, span.Minutes, span.Seconds);
            }
        }

        public bool IsUnlocked { get { return Data.State != AbilityState.LOCKED; } }

        public bool IsActive { get { return Data.State == AbilityState.ACTIVE || Data.State == AbilityState.TRANSIENT_ACTIVE; } }
        public virtual bool IsOnCooldown { get { return Data.State == AbilityState.COOLDOWN; } }
        public bool IsReady { get { return Data.State == AbilityState.READY; } }

        /// <summary>
        /// By default only a cooldown can be bought off; a subclass can return false to forbid it.
        /// </summary>
        public virtual bool IsReadyToReset { get { return IsOnCooldown; } }

        public BigInteger Cost { get; private set; }
        protected float Effect { get; private set; }
        #endregion


        #region update

        public virtual void update()
        {
            // Transient copies only watch their own expiry and skip the disable and cooldown
            // logic.
            if (Data.State == AbilityState.TRANSIENT_ACTIVE)
            {
                if (Data.TimeRemaining <= 0)
                    endTransient();
                return;
            }

            if (Data.Disabled && Time.ServerNow > Data.ReEnableTime)
            {
                Data.Disabled = false;
                OnStateChange.Fire();
                OnStateChangeT.Fire(this);
            }

            // Nothing more happens while the ability is locked or ready, or while time remains
            // before its expiry.
            if (!IsUnlocked || IsReady || Data.TimeRemaining > 0) return;

            if (IsActive) deactivate();
            else if (IsOnCooldown)
            {
                Data.State = AbilityState.READY;
                AbilityManager.m_ability_cooldown_changed.Fire();
                OnStateChange.Fire();
                OnStateChangeT.Fire(this);
            }
        }
        #endregion // update

        #region actions

        internal void deactivate()
        {
            Assert.True(IsActive, "Not active yet!");
            Assert.False(Data.State == AbilityState.TRANSIENT_ACTIVE, "Transient ability should not be deactivated");

            // The state changes to COOLDOWN before DeactivateEffect runs; the cooldown lasts
            // Cooldown × multiplier seconds, e.g. 60 × 0.5 = 30.
            Data.State = AbilityState.COOLDOWN;
            DeactivateEffect();

            Data.ExpireTime = Time.ServerNow + TimeSpan.FromSeconds(Definition.Cooldown * (float)cooldownMultiplier);
            AbilityManager.m_ability_cooldown_changed.Fire();

            OnDeActivate.Fire();
            OnStateChange.Fire();
            OnStateChangeT.Fire(this);
        }

        internal void endTransient()
        {
            Assert.True(Data.State == AbilityState.TRANSIENT_ACTIVE, "Ability was not transient");

            DeactivateEffect();
            clearCooldown();
            // Leaving the copy READY and not active lets the manager drop it on its next update.
            Data.State = AbilityState.READY;

            OnStateChange.Fire();
            OnStateChangeT.Fire(this);
        }

        internal void activate()
        {
            Assert.False(Data.Disabled, "Disabled!");

            Data.State = AbilityState.ACTIVE;

            // The expiry covers the scaled duration plus the start delay, e.g. 20 × 1.5 + 2 = 32
            // seconds.
            Data.ExpireTime = Time.ServerNow +
                TimeSpan.FromSeconds(Definition.Duration * (float)durationMultiplier + Definition.StartDelay);


            ActivateEffect();

            OnActivate.Fire();
            OnStateChange.Fire();
            OnStateChangeT.Fire(this);
        }

        internal void disableForOtherTransient(float duration)
        {
            Assert.False(Data.State == AbilityState.ACTIVE, "Ability cannot be called when active!");
            Assert.False(Data.Disabled, "Already disabled!");

            Data.Disabled = true;
            // update clears the flag once server time passes ReEnableTime.
            Data.ReEnableTime = Time.ServerNow + TimeSpan.FromSeconds(duration);

            OnStateChange.Fire();
            OnStateChangeT.Fire(this);
        }

        internal void activateTransient(float duration)
        {
            Data.State = AbilityState.TRANSIENT_ACTIVE;
            // No start delay is added for transient use.
            Data.ExpireTime = Time.ServerNow + TimeSpan.FromSeconds(duration);

            ActivateEffect();

            OnStateChange.Fire();
            OnStateChangeT.Fire(this);
        }

        public void clearCooldown()
        {
            // Does nothing unless the ability counts as on cooldown.
            if (IsOnCooldown)
            {
                Data.State = AbilityState.READY;
                Data.ExpireTime = Time.ServerNow;

                OnStateChange.Fire();
                OnStateChangeT.Fire(this);

            }
        }

        public void levelAbility(int amount)
        {
            // Leveling a locked ability throws instead of changing it.
            if (Data.State == AbilityState.LOCKED)
                throw new Exception("Ability must be unlocked before leveling!");

            Data.Level += amount;
            CalculateEffect();
        }

        public void unlockAbility()
        {
            Data.State = AbilityState.READY;

            OnStateChange.Fire();
            OnStateChangeT.Fire(this);
        }
        #endregion

        #region calculations

        /// <summary>
        /// Runs at construction, on level changes, after prestige and whenever the cost multiplier
        /// changes; it ends by firing the state events so displays pick up the new numbers.
        /// </summary>
        protected void CalculateEffect()
        {
            if (Data.Level > 0)
                this.Effect = calculateLevelValue(Data.Level);
            else Effect = 0;

            Effect = calculateLevelValue(Data.Level + 1);

            Cost = calculateLevelCost(Data.Level);

            OnStateChange.Fire();
            OnStateChangeT.Fire(this);
        }

        public virtual float calculateLevelValue(int level)
        {
            // Linear in level, e.g. start 1, value 0.5 and offset −1 at level 3 give 1 + 0.5 × 2 =
            // 2.
            return Definition.ScalingStart + Definition.ScalingValue * (level + Definition.ScalingOffset);
        }

        public virtual BigInteger calculateLevelCost(int level)
        {
            // InitialCost × CostBase^(level − 1), then scaled by the cost multiplier, e.g. 100 ×
            // 2² = 400 at level 3, or 360 with multiplier 0.9.
            BigInteger cost = Definition.InitialCost * BigInteger.Power(Definition.CostBase, level - 1);
            cost = BigInteger.MultiplyFloating(cost, (float)costMultiplier);

            return cost;
        }


        protected abstract void ActivateEffect();
        protected abstract void DeactivateEffect();
        public abstract string Describe();
        public abstract string RawDescribe();
        public abstract string DescribeDifference();

        #endregion // calculations
    }
}
