/*
 * Reward that applies a ModificationDefinition when collected and labels itself with its own Name.
 * It is shown for duration seconds, which is 15 unless set otherwise.
 */
using Assets.Scripts.Balance;
using Dorlezo.Balance;
using UnityEngine;

namespace Assets.Scripts.Pickups.Types
{
    [CreateAssetMenu(menuName = "Data/Rewards/Registry Reward")]
    public class RegistryPickup : PickupDefinition
    {
        public ModificationDefinition modification;
        public float duration = 15.0f;

        public override void Apply(Vector3 position)
        {
            modification.Apply();
        }

        public override string DisplayName { get { return Name; } }
        public override float Duration { get { return duration; } }
    }
}
