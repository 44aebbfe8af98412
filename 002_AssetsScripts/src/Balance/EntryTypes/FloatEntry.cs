/*
 * Registry entry holding a float and returning it wrapped in a new FloatValue on each read.
 */
using Dorlezo.Balance;
using Dorlezo.Balance.ValueTypes;
using UnityEngine;

namespace Assets.Scripts.Balance.EntryTypes
{
	[CreateAssetMenu(menuName = "Data/Registry Types/Float")]
	public class FloatEntry:RegistryEntry
	{
		[SerializeField] float value;
		public override GenericRegistryValue GetValue()
		{
			return new FloatValue(value);
		}
	}
}
