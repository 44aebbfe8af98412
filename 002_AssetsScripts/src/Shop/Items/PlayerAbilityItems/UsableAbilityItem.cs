/*
 * Shop entry for a timed ability that is bought with premium currency rather than levelled. Init
 * unlocks the ability if needed, then swaps between a cost view and an active view whenever the
 * ability changes state. Purchase triggers the ability through AbilityManager and starts a
 * coroutine that refreshes the remaining time and the fill bar once per second. When the ability
 * stops being active, the display resets to the full duration. The timerRunning flag keeps more
 * than one coroutine from running, and it is cleared whenever the coroutine ends or the component
 * is disabled.
 */
using System;
using System.Collections;
using Assets.Scripts.Shop.ShopCosts;
using Dorlezo.Managers;
using Dorlezo.Optional;
using Dorlezo.PlayerAbilities;
using Dorlezo.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Shop.Items.PlayerAbilityItems
{
    public class UsableAbilityItem : ShopItem<PlayerAbilityItemDefinition>
    {
        [SerializeField]
        Text timer;
        [SerializeField]
        Image timerFill;
        [SerializeField]
        GameObject costView;
        [SerializeField]
        GameObject activeView;

        AbilityManager manager;
        PlayerAbility ability;
        bool timerRunning;

        protected override void Init()
        {
            base.Init();
            manager = Dorlezo.Management.ManagerPack.GetManager<AbilityManager>();
            ability = manager.GetAbility(Definition.Ability);

            // The ability is unlocked on first display, so this item never deals with a locked
            // state.
            if (!ability.IsUnlocked)
                manager.UnlockAbility(Definition.Ability);

            // A ready ability shows its full duration before any use.
            if(ability.IsReady)
                SetCountdown();

            ability.OnStateChange.Event += UpdateActive;
            UpdateActive();

            // Resumes the countdown if the ability was already active when the item was created.
            StartTimer();
        }

        void OnEnable()
        {
            // Runs before Init on first enable, when ability is still null, so StartTimer returns
            // without doing anything until Init calls it again.
            StartTimer();
        }

        void OnDisable()
        {
            // The coroutine ends when the object leaves the hierarchy; clearing the flag lets
            // OnEnable start a fresh one.
            timerRunning = false;
        }

        void UpdateActive()
        {
            if (ability.IsActive)
            {
                costView.SetActive(false);
                activeView.SetActive(true);
            }
            else
            {
                costView.SetActive(true);
                activeView.SetActive(false);
            }
        }

        public override void Purchase()
        {
            // ReadyToBuy gates this call on ability.IsReady; StartTimer only begins counting if
            // the use left the ability active.
            manager.useAbility(Definition.Ability);
            StartTimer();
        }

        public override string BuyText
        {
            get { return "Buy"; }
        }

        public override string Description
        {
            get { return ability.Describe(); }
        }

        public override bool ReadyToBuy
        {
            get { return ability.IsReady; }
        }

        public override string Detail
        {
            get { return Definition.Ability.Description; }
        }

        public override ShopCost Cost
        {
            get { return new PremiumCost(Definition.Ability.BuffCost, "usable ability", Name);}
        }

        public override ShopCost Balance
        {
            get {
                // The premium balance is cast to int to fit PremiumCost.
                return new PremiumCost((int)Dorlezo.Managers.Bank.Instance.Premium, "INVALID: UAI Balance Query", null);
            }
        }

        void StartTimer()
        {
            // Returns early when a coroutine is already running or when Init has not yet set
            // ability.
            if (timerRunning || ability == null)
                return;

            if (!ability.IsActive) return;
            StartCoroutine(UpdateTimer());

            timerRunning = true;
        }

        IEnumerator UpdateTimer()
        {
            // Each pass either stops because the ability went inactive (restoring the
            // full-duration display) or redraws and waits one second.
            while (gameObject.activeInHierarchy)
            {
                if (!ability.IsActive)
                {
                    SetCountdown();
                    timerRunning = false;
                    yield break;
                }

                timer.text = ability.TimerText;
                // For example, 900 seconds remaining of a 3600-second duration gives a fill of
                // 0.25.
                timerFill.fillAmount = ability.Data.TimeRemaining / ability.Definition.Duration;
                yield return new WaitForSeconds(1);
            }
            timerRunning = false;
        }

        void SetCountdown()
        {
            TimeSpan t = TimeSpan.FromSeconds(Definition.Ability.Duration);
            // A whole day has Hours of 0, so exactly 24 hours is shown as 24 instead; an
            // 86400-second duration reads 24:00:00 and a 5400-second duration reads 01:30:00.
            var h = t.Days == 1 ? 24 : t.Hours;
            timer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", h, t.Minutes, t.Seconds);
            timerFill.fillAmount = 1;
        }
    }
}
