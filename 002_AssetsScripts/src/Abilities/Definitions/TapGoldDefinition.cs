/*
 * Ability asset whose only job is to build a TapGoldAbility bound to itself and the given saved
 * data.
 */
using Dorlezo.PlayerAbilities;
using Dorlezo.PlayerAbilities.Abilities.Activated;
using UnityEngine;

namespace Assets.Scripts.Abilities.Definitions
{
	[CreateAssetMenu(menuName = "Data/Abilities/Tap Gold Ability")]
	public class TapGoldDefinition : AbilityDefinition
	{
		public override PlayerAbility createInstance(AbilityData data)
		{
			return new TapGoldAbility(this, data);
		}
	}
}
