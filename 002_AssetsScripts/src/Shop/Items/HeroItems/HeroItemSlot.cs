/*
 * Shop row for one hero that turns the hero's state into what the slot shows and what its button
 * does. Init resolves the hero from the definition and subscribes UpdateDisplay to the hero's
 * damage, level, ascend, death and revive events. Depending on state, a single purchase unlocks
 * the hero, revives it, unlocks an ability or levels it, and LevelCost and PurchaseToLevel choose
 * the matching price and action. While the hero is dead, two coroutines count down the revive
 * timer and refresh the display whenever the premium revive cost changes.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Effects;
using Assets.Scripts.Heros;
using Assets.Scripts.Shop.Items.HeroItems;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Store;
using Assets.Scripts.Utilities.Extensions;
using Dorlezo.Heros;
using Dorlezo.Heros.Attributes;
using Dorlezo.Management;
using Dorlezo.Util;
using Dorlezo.Util.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Shop.Items.HeroItems
{
    public class HeroItemSlot : UpgradableItem<HeroItemDefinition>
    {
        [SerializeField] Image[] abilityIcons;

        [SerializeField] GameObject evolvedHighlight;
        [SerializeField] GameObject timerView;
        [SerializeField] Text timer;
        [SerializeField] Image timerFill;

        [SerializeField] Transform abilityButton;
        [SerializeField] Sprite lockedAbility;

        [SerializeField] Color upgradeColor;
        [SerializeField] Color attributeColor;
        [SerializeField] Color reviveColor;
        [SerializeField] Color evolveColor;

        bool timerActive;
        DateTime timerEnd;
        /// <summary>
        /// The hero's position in the manager's hero list, which IsVisible compares against the
        /// unlocked count.
        /// </summary>
        int index;

        Occludable occludable;
        Coroutine abilityFlash;

        HeroManager heroManager;
        Hero hero;

        void SetState()
        {
            // timerActive works as a latch: the end time is taken only on the first call after
            // death, so later refreshes don't restart the countdown.
            if (hero.State.Alive)
            {
                timerActive = false;
            }
            else if (!timerActive)
            {
                timerEnd = Dorlezo.Timing.Time.ServerNow + hero.DeathTimer;
                timerActive = true;

                // The coroutine can only run on an active object. If the object is inactive,
                // OnEnable starts the timer later.
                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine(ReviveTimerUpdate());
                }
            }

            evolvedHighlight.SetActive(hero.State.EvolutionCount > 0);
        }

        void SetColors()
        {
            var color = Color.clear;

            // Priority order is dead, then ability ready, then evolve ready, then unlocked. A
            // locked hero returns early and keeps whatever colours were set before.
            if (!hero.State.Alive)
            {
                color = reviveColor;
            }
            else if (hero.ReadyForNextAttribute)
            {
                color = attributeColor;
            }
            else if (hero.ReadyToEvolve)
            {
                color = evolveColor;
            }
            else if (hero.IsUnlocked)
            {
                color = upgradeColor;
            }
            else
            {
                return;
            }

            foreach (var uiColorController in coloured)
            {
                uiColorController.SetColor(color);
            }
        }

        IEnumerator ReviveTimerUpdate()
        {
            // The cost watcher starts alongside the timer and stops under the same loop condition.
            StartCoroutine(ReviveCostUpdate());
            while (gameObject.activeInHierarchy && timerActive)
            {
                var remaining = timerEnd - Dorlezo.Timing.Time.ServerNow;

                timer.text = remaining.ToClock();

                // duration is the span from DeathTime to timerEnd, so the fill falls toward 0. For
                // example, 30 s left out of 120 s gives 0.25.
                var duration = timerEnd - hero.State.DeathTime;
                timerFill.fillAmount = (float)(remaining.TotalSeconds / duration.TotalSeconds);

                yield return new WaitForSeconds(0.5f);
            }
        }

        IEnumerator ReviveCostUpdate()
        {
            // Starts at 0, so the first pass refreshes the display unless the revive cost is
            // already 0.
            var previousCost = 0;

            while (gameObject.activeInHierarchy && timerActive)
            {
                var cost = hero.ReviveCost;

                if (cost != previousCost)
                {
                    UpdateDisplay();
                }

                previousCost = cost;

                yield return new WaitForSeconds(1.0f);
            }
        }

        void OnEnable()
        {
            // Unity stops coroutines when the GameObject is deactivated, so the countdown is
            // restarted here if the hero is still dead. That restart also restarts the cost
            // watcher.
            if (timerActive)
            {
                StartCoroutine(ReviveTimerUpdate());
            }
        }

        #region abstract

        protected override void Init()
        {
            heroManager = ManagerPack.GetManager<HeroManager>();
            // The cast throws unless GetHero returns the concrete Hero type.
            hero = (Hero)heroManager.GetHero(Definition.Hero);

            index = heroManager.Heros.FindIndex(h => h == hero);

            hero.OnDamageChange.Event += UpdateDisplay;
            hero.OnLevelChange.Event += UpdateDisplay;
            hero.OnAscend.Event += UpdateDisplay;
            hero.OnDeath.Event += UpdateDisplay;
            hero.OnRevive.Event += UpdateDisplay;

            // Assumes WrappedAttributes and hero.Attributes each have at least as many entries as
            // abilityIcons.
            for (var i = 0; i < abilityIcons.Length; i++)
            {
                var icon = abilityIcons[i];
                var attribute = Definition.Hero.WrappedAttributes[i];
                Assert.True(attribute.IsValid, "Invalid hero attribute! " + Definition.Hero.Name + "." + attribute.Name);
                icon.sprite = hero.Attributes[i].IsUnlocked ? HeroMetadata.GetAttributeSprite(attribute) : lockedAbility;
            }

            HeroManager.m_hero_unlocked.Event += CheckVisibility;

            occludable = GetComponent<Occludable>();

            // Runs last, so hero, index and occludable are already set before the base
            // initialisation runs.
            base.Init();
        }

        /// <summary>
        /// Shows the slot once it qualifies, for example after the previous hero is unlocked. This
        /// method never hides the slot.
        /// </summary>
        void CheckVisibility()
        {
            if (IsVisible)
            {
                gameObject.SetActive(true);
                UpdateDisplay();
            }
        }

        protected override void UpdateDisplay()
        {
            // Returns early while the object is disabled or inactive. CheckVisibility activates
            // the object before it calls in.
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return;
            }

            base.UpdateDisplay();

            // A dead hero is shown as buyable even when the premium revive cost can't be afforded.
            var canBuy = Cost.CanAfford || !hero.State.Alive;
            SetVisibilityState(canBuy, IsVisible);

            SetState();

            if (Cost.CanAfford || !hero.State.Alive)
            {
                SetColors();
            }

            DisplayLevel = hero.IsUnlocked ? hero.Level : 0;

            if (hero.State.Alive)
            {
                difference.text = "+" + hero.LevelValueDifference.ToReadable() + " DPS";
                timerView.SetActive(false);
                description.enabled = true;
            }
            else
            {
                difference.text = hero.DeathTimer.ToReadable(true);
                Difference = "Dead";
                timerView.SetActive(true);
                description.enabled = false;
            }

            // Ability icons are hidden while a Detail line is shown or the hero is dead. Detail is
            // null only when no ability or evolve step is pending and at least one ability is
            // unlocked.
            var abilitiesHidden = Detail != null || !hero.State.Alive;

            for (var i = 0; i < abilityIcons.Length; i++)
            {
                abilityIcons[i].enabled = !abilitiesHidden;
                abilityIcons[i].sprite = hero.Attributes[i].IsUnlocked
                    ? HeroMetadata.GetAttributeSprite(Definition.Hero.WrappedAttributes[i])
                    : lockedAbility;
            }

            // Quick buy is cancelled whenever the next purchase would unlock an ability or ascend.
            if (hero.ReadyForNextAttribute || hero.ReadyToEvolve)
            {
                CancelQuickBuy();
            }
        }

        protected override ShopCost LevelCost(int delta)
        {
            // Only a single-step purchase can be a revive or an ability unlock. A bulk delta, such
            // as 10 on a dead hero, is always priced as gold for that many levels.
            if (delta == 1)
            {
                if (!hero.State.Alive)
                {
                    return new ShopCosts.PremiumCost(hero.ReviveCost, "hero revive", hero.Name);
                }

                if (hero.ReadyForNextAttribute)
                {
                    return new ShopCosts.GoldCost(hero.AttributeUnlockCost);
                }
            }

            return new ShopCosts.GoldCost(hero.getLevelDiffCost(delta));
        }

        protected override int PurchaseToLevel(int delta)
        {
            // Bulk purchases level the hero directly and return the manager's result, skipping the
            // unlock, revive and ability checks.
            if (delta > 1)
            {
                return heroManager.levelHero(Definition.Hero, delta);
            }

            if (!hero.IsUnlocked)
            {
                // Unlocking counts as reaching level 1, and the Occludable is then told through
                // FireUpdateSet.
                heroManager.unlockHero(Definition.Hero);
                occludable.FireUpdateSet();
                return 1;
            }

            if (!hero.State.Alive)
            {
                heroManager.reviveHero(Definition.Hero);
            }
            else if (hero.ReadyForNextAttribute)
            {
                UnlockAttribute();
            }
            else
            {
                heroManager.levelHero(Definition.Hero, 1);
            }

            return 1;
        }

        void UnlockAttribute()
        {
            heroManager.unlockAttribute(Definition.Hero);

            // The PlayerPrefs key limits the flashing to the first ability unlock stored in this
            // install's preferences. ShowStats stops the flashing.
            if (!PlayerPrefs.HasKey("hero-ability-tutorial"))
            {
                PlayerPrefs.SetInt("hero-ability-tutorial", 1);
                abilityFlash = StartCoroutine(AbilityFlash());
            }
        }

        IEnumerator AbilityFlash()
        {
            while (true)
            {
                // Scale swings between 0.85 and 1.15. The loop never ends by itself; it runs until
                // ShowStats stops it or the object is deactivated.
                abilityButton.transform.localScale =
                    Vector3.one * (1f + Mathf.Sin(Dorlezo.Timing.Time.SecondsSinceStart*10f)*0.15f);

                yield return null;
            }
        }

        public void ShowStats()
        {
            HeroStats.Show(hero);
            // The scale is reset explicitly, because stopping the coroutine leaves the last pulsed
            // scale in place.
            abilityButton.transform.localScale = Vector3.one;
            if (abilityFlash != null)
            {
                StopCoroutine(abilityFlash);
            }
        }

        protected override bool Unlocked
        {
            get { return hero.IsUnlocked; }
        }

        public override string Description
        {
            get
            {
                return hero.ReadyForNextAttribute
                    ? hero.NextAttribute.Definition.Name
                    : "DPS: " + hero.DamagePerSecond.ToReadable();
            }
        }

        public override string Detail
        {
            get
            {
                // Priority order is evolve, then the next ability, then the hero description,
                // which is shown only until the first ability is unlocked.
                if (hero.ReadyToEvolve)
                {
                    return "Reset for a huge boost in damage!";
                }

                if (hero.ReadyForNextAttribute)
                {
                    return hero.NextAttribute.Description;
                }

                return hero.Attributes.Any(a => a.IsUnlocked)
                    ? null
                    : hero.Definition.Description;
            }
        }

        public override string Name
        {
            get { return hero.Name; }
        }

        public override ShopCost Cost
        {
            // Always the price of one step, which is premium or gold depending on the hero's
            // state.
            get { return LevelCost(1); }
        }

        public override ShopCost Balance
        {
            get
            {
                // Follows the same alive-or-dead split as LevelCost, so the balance is in the same
                // currency as the cost. Premium is cast to int for PremiumCost.
                return hero.State.Alive
                    ? (ShopCost)new ShopCosts.GoldCost(Dorlezo.Managers.Bank.Instance.Gold)
                    : new ShopCosts.PremiumCost((int)Dorlezo.Managers.Bank.Instance.Premium, "INVALID: Balance Query", null);
            }
        }

        public override bool ReadyToBuy
        {
            get { return true; }
        }

        public override string BuyText
        {
            get
            {
                if (!hero.IsUnlocked)
                {
                    return "Buy";
                }

                if (!hero.State.Alive)
                {
                    return "Revive";
                }

                if (hero.ReadyForNextAttribute)
                {
                    return "Ability";
                }

                if (hero.ReadyToEvolve)
                {
                    return "Ascend";
                }

                return "Upgrade";
            }
        }

        public override bool IsVisible
        {
            // The next locked hero is also shown. With 3 heroes unlocked (indices 0–2), the slot
            // at index 3 is visible and the slot at index 4 is not.
            get { return base.IsVisible && index <= heroManager.UnlockedCount; }
        }

        #endregion
    }
}
