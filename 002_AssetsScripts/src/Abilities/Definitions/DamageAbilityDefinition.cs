/*
 * Ability asset that stores a damage delay for the enemy-damage interface and, when asked for an
 * instance, builds a DamageEnemyAbility bound to itself and the given saved data.
 */
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.PlayerAbilities;
using Dorlezo.PlayerAbilities.Abilities.Activated;
using UnityEngine;

namespace Assets.Scripts.Abilities.Definitions
{
	[CreateAssetMenu(menuName = "Data/Abilities/Damage Ability")]
	public class DamageAbilityDefinition : AbilityDefinition, IDamageEnemyAbility
	{
		[SerializeField] private float damageDelay;

		public float DamageDelay { get { return damageDelay;} }

		public override PlayerAbility createInstance(AbilityData data)
		{
			return new DamageEnemyAbility(this, data);
		}
	}
}
