/*
 * Registry entry holding a serialized rational that is converted to a Rational and wrapped in a
 * RationalValue on each read.
 */
using Assets.Scripts.Utilities.Properties;
using Dorlezo.Balance;
using Dorlezo.Balance.ValueTypes;
using UnityEngine;

namespace Assets.Scripts.Balance.EntryTypes
{
	[CreateAssetMenu(menuName = "Data/Registry Types/Rational")]
	public class RationalEntry:RegistryEntry
	{
		[SerializeField] UnityRational value;

		public override GenericRegistryValue GetValue()
		{
			return new RationalValue(value.ToRational());
		}
	}
}
