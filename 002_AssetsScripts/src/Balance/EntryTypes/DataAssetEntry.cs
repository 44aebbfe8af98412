/*
 * Registry entry holding a Unity object that must be a DataAsset; GetValue wraps it in a
 * DataAssetValue and throws, naming the object, when the cast fails.
 */
using Dorlezo.Balance;
using Dorlezo.Balance.ValueTypes;
using UnityEngine;

namespace Assets.Scripts.Balance.EntryTypes
{
	[CreateAssetMenu(menuName = "Data/Registry Types/Data Asset")]
	public class DataAssetEntry:RegistryEntry
	{
		[SerializeField] Object value;

		public override GenericRegistryValue GetValue()
		{
			var dataAsset = value as DataAsset;
			if(dataAsset == null)
			{
				throw new System.Exception("Object "+value+" could not be cast to Data Asset");
			}
			return new DataAssetValue(dataAsset);
		}
	}
}
