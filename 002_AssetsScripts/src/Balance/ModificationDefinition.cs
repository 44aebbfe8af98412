/*
 * Serializable modifier that targets one registry entry with a modification kind and a typed
 * value; the value lives in ModificationValue, which keeps one slot per type, and
 * modificationValueType decides which slot becomes the registry value. IsValid and IsEmpty let
 * callers check the setup before reading it.
 */
using System;
using Assets.Scripts.Utilities;
using Dorlezo.Balance;
using Dorlezo.Balance.ValueTypes;
using UnityEngine;

namespace Assets.Scripts.Balance
{
	[System.Serializable]
	public class ModificationDefinition : IModifierDefinition
	{
		[SerializeField] RegistryEntry registryValue;
		[SerializeField] Modification modification;
		[SerializeField] RegistryEntryType modificationValueType;
		[SerializeField] ModificationValue value;
		[Dorlezo.Util.LitJson.SerializeField] string readableName;

		string IModifierDefinition.RegistryValue { get { return registryValue.Name; } }
		Modification IModifierDefinition.Modification { get { return modification; } }
		/// <summary>
		/// A new value object is built on each read from the slot matching modificationValueType.
		/// </summary>
		GenericRegistryValue IModifierDefinition.Value { get { return value.CreateValue(modificationValueType); } }
		public string ReadableName
		{
			get
			{
				// The entry's current name is copied into the serialized readableName, so the last
				// known name is still returned after the entry is cleared.
				if(registryValue != null)
				{
					readableName = registryValue.ReadableName;
				}
				return readableName;
			}
		}
		/// <summary>
		/// Throws through RegistryEntry.Icon when the entry has no icon.
		/// </summary>
		public Sprite Icon { get { return registryValue.Icon; } }
		/// <summary>
		/// The Entry and Rational types are excluded because CreateValue has no case for them and
		/// would throw.
		/// </summary>
		public bool IsValid { get { return registryValue != null && modificationValueType != RegistryEntryType.Entry && modificationValueType != RegistryEntryType.Rational; } }
		public bool IsEmpty { get { return registryValue == null; } }
	}

	[Serializable]
	public class ModificationValue
	{
		public float Float;
		public int Integer;
		public Dorlezo.GameMath.BigInteger BigInteger;
		public Assets.Scripts.Utilities.Properties.UnityTimeSpan TimeSpan;
		public Assets.Scripts.Utilities.Properties.UnityDataAsset DataAsset;

		/// <summary>
		/// Reads only the field that matches type and ignores the rest.
		/// </summary>
		public GenericRegistryValue CreateValue(RegistryEntryType type)
		{
			switch (type)
			{
				case RegistryEntryType.Integer:
					return new IntegerValue(Integer);
				case RegistryEntryType.BigInteger:
					return new BigIntegerValue(BigInteger);
				case RegistryEntryType.Float:
					return new FloatValue(Float);
				case RegistryEntryType.DataAsset:
					return new DataAssetValue((Dorlezo.Balance.ValueTypes.DataAsset)DataAsset);
				case RegistryEntryType.TimeSpan:
					return new TimeSpanValue(TimeSpan.ToTimeSpan());
				default:
					throw new ArgumentOutOfRangeException("type", type, null);
			}
		}
	}
}
