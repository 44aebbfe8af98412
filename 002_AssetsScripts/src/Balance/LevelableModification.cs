/*
 * Serializable per-card modifier settings: the registry entry it targets, three scaling numbers
 * and a modification kind defaulting to Multiply, all exposed read-only through the levelable
 * modifier interface.
 */
using Assets.Scripts.Utilities;
using Dorlezo.Balance;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts.Balance
{
	[System.Serializable]
	public class LevelableModification :ILevelableModifierDefinition
	{
	    [Header("Registry")]
		[SerializeField] RegistryEntry registryValue;
		[SerializeField] float scalingValue;
        [SerializeField] float scalingStart;
        [SerializeField] float scalingOffset;
        [Header("Balance")]
		[SerializeField] Modification modification = Modification.Multiply;

        public string RegistryValue { get { return registryValue.Name; } }
        /// <summary>
        /// Unlike RegistryValue above, this tolerates a missing entry by returning an empty string.
        /// </summary>
        public string ReadableName { get { return registryValue == null ? string.Empty : registryValue.ReadableName; } }
        public float ScalingValue { get { return scalingValue; } }
        public float ScalingStart { get { return scalingStart; } }
        public float ScalingOffset { get { return scalingOffset; } }
		public Modification Modification { get { return modification; } }
	}
}
