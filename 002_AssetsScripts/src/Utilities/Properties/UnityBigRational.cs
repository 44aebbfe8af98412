using System;
using UnityEngine;

namespace Assets.Scripts.Utilities.Properties
{
    /// <summary>
    /// An exact fraction of two big integers, kept as number strings, read as a double.
    /// </summary>
    [Serializable]
    public class UnityBigRational
    {
        [SerializeField]
        private UnityBigInteger numerator = new UnityBigInteger("0");
        [SerializeField]
        private UnityBigInteger denominator = new UnityBigInteger("1");

        public double ToBigRational()
        {
            return numerator.Value.Value / denominator.Value.Value;
        }

        /// <summary>
        /// A zero denominator is reset to one, so the value stays defined.
        /// </summary>
        public void Validate()
        {
            if (denominator == null || denominator.Value.Value == 0)
            {
                Debug.LogWarning("UnityBigRational: zero denominator set to 1");
                denominator = new UnityBigInteger("1");
            }
        }
    }
}
