/*
 * Abstract base for registry entries: each subclass holds one serialized value and converts it
 * with GetValue, while this class carries a readable name, a unit and an icon, and CreateEntry
 * builds an empty entry of the subclass matching a RegistryEntryType.
 */
using System;
using Assets.Scripts.Balance.EntryTypes;
using Assets.Scripts.Utilities;
using Dorlezo.Balance;
using UnityEngine;

namespace Assets.Scripts.Balance
{
	public abstract class RegistryEntry : SerializableObject
	{
		[SerializeField] string readableName;
        [SerializeField] string unit;

        [Dorlezo.Util.LitJson.DontSerialize]
        [SerializeField] Sprite icon;

		public abstract GenericRegistryValue GetValue();

        public string ReadableName { get { return readableName; } }
        public string Unit { get { return unit; } }

        /// <summary>
        /// Throws naming the entry when no icon is assigned, rather than returning null.
        /// </summary>
        public Sprite Icon { get
	    {
	        if(icon == null)
	        {
	            throw new Exception("No icon on "+Name);
	        }
	        return icon;
	    }}

		/// <summary>
		/// Creates the instance in memory only; the Entry type, or any value not listed, throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static RegistryEntry CreateEntry(RegistryEntryType type)
		{
			switch (type)
			{
				case RegistryEntryType.Integer:
					return ScriptableObject.CreateInstance<IntegerEntry>();
				case RegistryEntryType.BigInteger:
					return ScriptableObject.CreateInstance<BigIntegerEntry>();
				case RegistryEntryType.Float:
					return ScriptableObject.CreateInstance<FloatEntry>();
				case RegistryEntryType.DataAsset:
					return ScriptableObject.CreateInstance<DataAssetEntry>();
				case RegistryEntryType.TimeSpan:
					return ScriptableObject.CreateInstance<TimeSpanEntry>();
				case RegistryEntryType.Rational:
					return ScriptableObject.CreateInstance<RationalEntry>();
				default:
					throw new ArgumentOutOfRangeException("type", type, null);
			}
		}
	}
}
