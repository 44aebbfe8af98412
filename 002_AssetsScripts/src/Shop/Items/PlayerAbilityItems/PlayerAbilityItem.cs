/*
 * Shop entry that unlocks and levels one player ability for gold, built on UpgradableItem. Init
 * looks up the ability through AbilityManager and redraws whenever the ability changes state.
 * UpgradableItem asks LevelCost for per-level prices and PurchaseToLevel to apply levels. When the
 * ability is locked, the item reads as level zero with no difference text, and its buy label
 * switches from "Buy" to "Upgrade" once unlocked.
 */
using System;
using Assets.Scripts.Shop.ShopCosts;
using Dorlezo.GameMath;
using Dorlezo.Management;
using Dorlezo.PlayerAbilities;
using Dorlezo.Util;

namespace Assets.Scripts.Shop.Items.PlayerAbilityItems
{
    public class PlayerAbilityItem : UpgradableItem<PlayerAbilityItemDefinition>
    {
        AbilityManager abilityManager;
        PlayerAbility ability;

        protected override void Init()
        {
            // The overrides below all read ability, so it is resolved before base.Init runs.
            abilityManager = ManagerPack.GetManager<AbilityManager>();
            ability = abilityManager.GetAbility(Definition.Ability);

            ability.OnStateChange.Event += UpdateDisplay;
            base.Init();
        }

        protected override void UpdateDisplay()
        {
            if (!enabled) return;
            base.UpdateDisplay();

            // A locked ability shows level 0, which makes DisplayLevel hide the level display.
            DisplayLevel = ability.IsUnlocked ? ability.Data.Level : 0;
            difference.text = ability.IsUnlocked ? ability.DescribeDifference() : string.Empty;
        }

        protected override ShopCost LevelCost(int delta)
        {
            // Shifts the current level down by one, so at Data.Level 3 a delta of 1 asks
            // calculateLevelCost(3) and a delta of 2 asks calculateLevelCost(4); UpgradableItem
            // sums these one level at a time.
            var level = ability.Data.Level - 1;

            BigInteger cost = ability.calculateLevelCost(level + delta);
            return new GoldCost(cost);
        }

        public override ShopCost Balance
        {
            get { return new GoldCost(Dorlezo.Managers.Bank.Instance.Gold); }
        }

        protected override int PurchaseToLevel(int delta)
        {
            // A locked ability can only be unlocked, which counts as exactly one level; any larger
            // delta on a locked ability throws instead.
            if (ability.IsUnlocked)
                abilityManager.levelAbility(Definition.Ability, delta);
            else if (delta == 1)
                abilityManager.UnlockAbility(Definition.Ability);
            else
                throw new Exception("Can't level locked ability more than once");

            // Always reports the full delta as applied, so UpgradableItem never recomputes the
            // cost for this item.
            return delta;
        }

        protected override bool Unlocked
        {
            get { return ability.IsUnlocked; }
        }

        public override string Name
        {
            get { return Definition.Ability.Name; }
        }

        public override string Description
        {
            get
            {
                return ability.Describe();
            }
        }

        public override string Detail
        {
            // The definition's Description is a format string whose {0} receives the ability's raw
            // description.
            get { return string.Format(Definition.Ability.Description, ability.RawDescribe()); }
        }

        public override bool ReadyToBuy
        {
            get { return true; }
        }

        public override string BuyText
        {
            get { return ability.IsUnlocked ? "Upgrade" : "Buy"; }
        }

        public override ShopCost Cost
        {
            get { return new GoldCost(ability.Cost); }
        }
    }
}
