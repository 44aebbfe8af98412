/*
 * Connects a player ability to CloneManager: activating enables the clone with the ability's
 * current Effect, and deactivating turns it off.
 */
using Dorlezo.Management;
using Dorlezo.Player;

namespace Dorlezo.PlayerAbilities.Abilities.Activated
{
    /// <summary>
    /// Ability that runs the clone on CloneManager while active; each clone attack deals Effect
    /// times the tap damage.
    /// </summary>
    public class CloneAbility : PlayerAbility
    {
        private CloneManager manager;

        public CloneAbility(IAbilityDefinition def, AbilityData data) : base(def, data)
        {
            manager = ManagerPack.GetManager<CloneManager>();
        }

        protected override void ActivateEffect()
        {
            manager.Enable(Effect);
        }

        protected override void DeactivateEffect()
        {
            // Checked first so that OnCloneEnd does not fire when the clone is already off.
            if (manager.Enabled)
                manager.Disable();
        }

        public override string Describe()
        {
            return RawDescribe() + "x DPT";
        }

        public override string RawDescribe()
        {
            // F0 shows the multiplier with no decimal places.
            return Effect.ToString("F0");
        }

        public override string DescribeDifference()
        {
            // The gain one more level would add: level values 2 and 2.5 give "+0.50x".
            float diff = calculateLevelValue(Data.Level + 1) - calculateLevelValue(Data.Level);
            return "+" + diff.ToString("N2") + "x";
        }
    }
}
