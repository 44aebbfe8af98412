/*
 * Switches the tap gold manager on with this ability's Effect while the ability is active, and off
 * when it ends; Effect is described as a whole percent.
 */
using Dorlezo.Balance;
using Dorlezo.Managers;
using Dorlezo.Util;
using Dorlezo.Player;

namespace Dorlezo.PlayerAbilities.Abilities.Activated
{
    public class TapGoldAbility : PlayerAbility
    {

        private TapGoldManager manager;

        public TapGoldAbility(IAbilityDefinition def, AbilityData data) : base(def, data)
        {
            manager = Management.ManagerPack.GetManager<TapGoldManager>();
        }

        protected override void ActivateEffect()
        {
            manager.Enable(Effect);
        }

        protected override void DeactivateEffect()
        {
            // The check means ending the ability while the manager is already off does nothing.
            if (manager.Enabled)
                manager.Disable();
        }

        public override string Describe()
        {
            return RawDescribe() + " GPT";
        }

        public override string RawDescribe()
        {
            return Effect.ToString("P0") ;
        }

        public override string DescribeDifference()
        {
            float curr = calculateLevelValue(Data.Level);
            float next = calculateLevelValue(Data.Level + 1);
            float diff = next - curr;

            // The percent gain from the next level, e.g. a difference of 0.10 shows as +10 with a
            // percent sign.
            return "+" + diff.ToString("P0");
        }
    }
}
