using System;
using Dorlezo.GameMath;
using UnityEngine;

namespace Assets.Scripts.Utilities.Properties
{
    /// <summary>
    /// A BigInteger the inspector can hold, kept as a number string so it can be larger than a
    /// long. An empty string reads as zero.
    /// </summary>
    [Serializable]
    public class UnityBigInteger
    {
        [SerializeField]
        private string value;

        public UnityBigInteger()
        {
            value = "0";
        }

        public UnityBigInteger(string data)
        {
            value = data;
        }

        public BigInteger Value
        {
            get { return string.IsNullOrEmpty(value) ? new BigInteger(0) : BigInteger.Parse(value); }
        }

        public static implicit operator BigInteger(UnityBigInteger integer)
        {
            return integer.Value;
        }

        public override string ToString()
        {
            return value;
        }
    }
}
