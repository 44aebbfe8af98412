/*
 * Registry entry holding a big integer in serialized form and returning it as a new
 * BigIntegerValue on each read.
 */
using Assets.Scripts.Utilities.Properties;
using Dorlezo.Balance;
using Dorlezo.Balance.ValueTypes;
using UnityEngine;

namespace Assets.Scripts.Balance.EntryTypes
{
	[CreateAssetMenu(menuName = "Data/Registry Types/Big Integer")]
	public class BigIntegerEntry : RegistryEntry
	{
		[SerializeField] UnityBigInteger value;
		public override GenericRegistryValue GetValue()
		{
			return new BigIntegerValue(value.Value);
		}
	}
}
