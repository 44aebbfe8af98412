/*
 * Applies a definition-chosen change to a registry value while the ability is active. Activation
 * builds a modifier from the current Effect and adds it to the value named by the definition.
 * Deactivation removes that same stored modifier. The descriptions build a fresh modifier only to
 * read its change text.
 */
using Dorlezo.Balance;
using Dorlezo.Managers;
using Dorlezo.Util;
using Dorlezo.Util.LitJson;
using Dorlezo.Util.Store;

namespace Dorlezo.PlayerAbilities.Abilities.Activated
{
    public sealed class RegistryAbility : PlayerAbility
    {
        public RegistryAbility(IRegistryAbilityDefinition def, AbilityData data) 
            : base(def, data)
        {
            // Reloading an active ability re-applies its modifier, because the base constructor
            // does not call ActivateEffect.
            if (data.State == AbilityState.ACTIVE)
                ActivateEffect();
        }

        private IRegistryAbilityDefinition Def { get { return ((IRegistryAbilityDefinition)Definition); } }

        private RegistryValueModifier modifier;

        protected override void ActivateEffect()
        {
            // Effect is read at this moment, so leveling while active does not change the modifier
            // already applied.
            modifier = CreateUpgradedModifier();

            GenericDynamicValue value = Registry.GetGenericValue(Def.RegistryValue);
            value.AddModifier(modifier);
        }

        protected override void DeactivateEffect()
        {
            GenericDynamicValue value = Registry.GetGenericValue(Def.RegistryValue);
            value.RemoveModifier(modifier);
        }

        public override string Describe()
        {
            return CreateUpgradedModifier().ReadableChange() + " " + Def.ReadableName;
        }

        public override string RawDescribe()
        {
            return CreateUpgradedModifier().ReadableChange();
        }

        public override string DescribeDifference()
        {
            double diff = calculateLevelValue(Data.Level + 1) - calculateLevelValue(Data.Level);
            // Shown as whole percent points, e.g. a gain of 0.05 prints +5%.
            diff *= 100;
            return diff.ToString("+0;-0") + "%";
        }

        private RegistryValueModifier CreateUpgradedModifier()
        {
            RegistryValue<float> value = new Balance.ValueTypes.FloatValue(Effect);

            return new RegistryValueModifier(Def.Modification, value);
        }
    }
}
