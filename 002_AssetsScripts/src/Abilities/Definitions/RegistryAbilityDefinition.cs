/*
 * Ability asset tied to one registry entry and a modification kind; it builds RegistryAbility
 * instances and exposes the entry's name, its unit string and the modification through the
 * registry-ability interface.
 */
using Assets.Scripts.Balance;
using Dorlezo.Balance;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.PlayerAbilities;
using Dorlezo.PlayerAbilities.Abilities.Activated;
using Dorlezo.Util;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Abilities.Definitions
{
	[CreateAssetMenu(menuName = "Data/Abilities/Registry Ability")]
	public class RegistryAbilityDefinition : AbilityDefinition, IRegistryAbilityDefinition
	{
		[SerializeField] private RegistryEntry registryValue;
		[SerializeField] private Modification modification;

		public override PlayerAbility createInstance(AbilityData data)
		{
			return new RegistryAbility(this, data);
		}
		public string RegistryValue { get { return registryValue.Name; } }
		/// <summary>
		/// Returns the entry's Unit string, not its ReadableName, after asserting an entry is
		/// assigned; RegistryValue reads the entry without that check.
		/// </summary>
		public string ReadableName
		{
			get
			{
				Assert.NotNull(registryValue, "No value set on " + Name);
				return registryValue.Unit;
			}
		}
		public Modification Modification { get { return modification; } }
	}
}
