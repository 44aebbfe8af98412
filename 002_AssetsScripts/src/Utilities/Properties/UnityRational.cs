using System;
using Dorlezo.GameMath;
using UnityEngine;

namespace Assets.Scripts.Utilities.Properties
{
    /// <summary>
    /// A Rational the inspector can hold; each read builds a new Rational.
    /// </summary>
    [Serializable]
    public class UnityRational
    {
        [SerializeField]
        private long numerator;
        [SerializeField]
        private long denominator = 1;

        public Rational ToRational()
        {
            return new Rational(numerator, denominator);
        }
    }
}
