/*
 * Turns taps into a rage meter and, while the ability is active, multiplies the damage of swipes.
 * Tap fills the meter in fixed steps when taps come within the tap interval of each other. Once
 * the start delay has passed, update burns the meter at a set rate per second, and the ability
 * goes straight back to READY when the meter empties. The cooldown and progress views report how
 * full the meter is instead of a timer.
 */
using System;

using Dorlezo.Balance;
using Dorlezo.GameMath;
using Dorlezo.Managers;
using Dorlezo.Timing;
using Dorlezo.Util.Store;
using Dorlezo.Util.LitJson;

namespace Dorlezo.PlayerAbilities.Abilities.Activated
{
    public class Rage : PlayerAbility
    {

        public readonly DynamicValue<int> MAX_RAGE = Registry.GetValue<int>("player.rage.max-rage");
        private readonly DynamicValue<int> RAGE_PER_TAP = Registry.GetValue<int>("player.rage.rage-per-tap");
        private readonly DynamicValue<float> damageMultiplier = Registry.GetValue<float>("player.rage.damage-multiplier");
        private readonly DynamicValue<float> ACTIVE_BURN_RATE = Registry.GetValue<float>("player.rage.active-burn-rate");

        private readonly DynamicValue<float> TAP_INTERVAL = Registry.GetValue<float>("player.rage.tap-interval");

        private DateTime m_last_tap;
        private RageData data;

        private bool startDelay;

        /// <summary>
        /// Any unlocked state loaded from save, including ACTIVE or COOLDOWN, starts as READY with
        /// an expiry of now; the saved rage amount is kept.
        /// </summary>
        public Rage(IAbilityDefinition def, RageData data)
            : base(def, data)
        {
            this.data = data;
            damageMultiplier.OnValueChange.StrippedEvent += OnStateChange.Fire;
            if (data.State != AbilityState.LOCKED)
            {
                data.State = AbilityState.READY;
                data.ExpireTime = Time.ServerNow;
            }
        }


        private bool Filled { get { return data.Rage >= MAX_RAGE; } }

        public override bool IsReadyToReset { get { return false; } }

        protected override void ActivateEffect()
        {
            // While startDelay is true, update does not burn rage; the alarm clears it after
            // Definition.StartDelay seconds.
            startDelay = true;
            AlarmClock.SetAlarm(TimeSpan.FromSeconds(Definition.StartDelay), 
                () => startDelay = false);

        }

        public override string TimerText
        {
            get
            {
                float amount = data.Rage / MAX_RAGE;
                amount = Math.Max(0, amount);
                return amount.ToString("P0");
            }
        }

        protected override void DeactivateEffect()
        {
        }

        /// <summary>
        /// Here cooldown means the meter is not yet full, so an unlocked idle ability counts as
        /// cooling down until taps fill it.
        /// </summary>
        public override bool IsOnCooldown { get { return !IsActive && !Filled && IsUnlocked; } }

        public override float PercentRemaining
        {
            get
            {
                // Active shows the share of rage left; idle shows the share still to fill, e.g. 25
                // rage of 100 gives 0.75.
                if (IsActive) return data.Rage / MAX_RAGE;
                else return 1 - data.Rage / MAX_RAGE;
            }
        }

        public override void update()
        {
            if (IsActive && !startDelay)
            {
                data.Rage -= ACTIVE_BURN_RATE.Value * Time.DeltaTime;
                if (data.Rage <= 0)
                {
                    // deactivate starts a timed cooldown, but Data.State is then set back to
                    // READY, so the ability does not wait out that timer.
                    deactivate();
                    Data.State = AbilityState.READY;
                    OnStateChange.Fire();
                }
                OnProgressChange.Fire();
            }
        }

        internal void Swipe(float x, float y, bool crit, BigInteger damage)
        {
            if (!IsUnlocked || !IsActive) return;

            float multi = damageMultiplier * Effect;
            damage = BigInteger.MultiplyFloating(damage, multi);
            EnemyManager.damageEnemy(damage, crit, Util.DamageSource.PLAYER_SWIPE, 1);
        }

        internal void Tap()
        {
            if (!IsUnlocked) return;

            DateTime now = Time.ServerNow;

            // Taps farther apart than the interval only move m_last_tap; because it starts at its
            // default value, the first tap after construction adds no rage.
            if (!Filled && !IsActive && now - m_last_tap <= TimeSpan.FromSeconds(TAP_INTERVAL))
            {
                // Rounds rage up to the next multiple of the step, e.g. step 5 and rage 12 after
                // burning leave remainder 2, so 3 is added to reach 15.
                float remainder = data.Rage % RAGE_PER_TAP;
                if (remainder > 0) data.Rage += RAGE_PER_TAP - remainder;
                else data.Rage += RAGE_PER_TAP;

                if (data.Rage > MAX_RAGE) data.Rage = MAX_RAGE;

                if (Filled) OnStateChange.Fire();
            }

            m_last_tap = now;
            OnProgressChange.Fire();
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
            diff = Math.Round(diff, 2);
            return "+" + diff.ToString("N2") + "x";
        }

        public override void Prestige()
        {
            data.Rage = 0;
            base.Prestige();
        }
    }
}
