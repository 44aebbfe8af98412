/*
 * Registry entry holding a serialized time span that is converted to a TimeSpan and wrapped in a
 * TimeSpanValue on each read.
 */
using System;
using Assets.Scripts.Utilities.Properties;
using Dorlezo.Balance;
using Dorlezo.Balance.ValueTypes;
using UnityEngine;

namespace Assets.Scripts.Balance.EntryTypes
{
	[CreateAssetMenu(menuName = "Data/Registry Types/Time Span")]
	public class TimeSpanEntry: RegistryEntry
	{
		[SerializeField] UnityTimeSpan value;

		public override GenericRegistryValue GetValue()
		{
			return new TimeSpanValue(value.ToTimeSpan());
		}
	}
}
