/*
 * Registry entry holding an int and returning it wrapped in a new IntegerValue on each read.
 */
using Dorlezo.Balance;
using Dorlezo.Balance.ValueTypes;
using UnityEngine;

namespace Assets.Scripts.Balance.EntryTypes
{
	[CreateAssetMenu(menuName = "Data/Registry Types/Integer")]
	public class IntegerEntry:RegistryEntry
	{
		[SerializeField] int value;

		public override GenericRegistryValue GetValue()
		{
			return new IntegerValue(value);
		}
	}
}
