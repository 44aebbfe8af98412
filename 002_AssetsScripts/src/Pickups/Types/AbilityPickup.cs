/*
 * Reward that grants a timed use of an ability through AbilityManager for the configured duration.
 * It is only offered while that ability is neither active nor disabled.
 */
using Assets.Scripts.Abilities;
using Dorlezo.Management;
using Dorlezo.Management.Extensions;
using Dorlezo.PlayerAbilities;
using UnityEngine;

namespace Assets.Scripts.Pickups.Types
{
    [CreateAssetMenu(menuName = "Data/Rewards/Ability Reward")]
    public class AbilityPickup : PickupDefinition
    {
        [SerializeField]
        private AbilityDefinition definition;
        [SerializeField]
        private float duration;

        private PlayerAbility ability;

        public override void Apply(Vector3 position)
        {
            AbilityManager manager = ManagerPack.GetManager<AbilityManager>();
            manager.UseTransientAbility(definition, Duration);
        }

        public override string DisplayName {
            get { return definition.Name + ": " + Ability.Describe(); }
        }

        public override float Duration {
            get { return duration; }
        }

        public override bool Ready
        {
            get
            {
                // PickupDropper filters rewards on Ready, so an ability that is already running or
                // is disabled is not granted again.
                return !Ability.IsActive && !Ability.Data.Disabled;
            }
        }

        PlayerAbility Ability
        {
            get
            {
                // Looked up once on first use and cached in the field afterwards.
                return ability ?? (ability = ManagerPack.GetManager<AbilityManager>().GetAbility(definition));
            }
        }
    }
}
