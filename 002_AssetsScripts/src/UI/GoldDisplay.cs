using UnityEngine;
using UnityEngine.UI;
using System;
using Dorlezo.GameMath;
using Dorlezo.General;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Handles the information displayed concerning your current gold,
    /// usually in the header.
    /// </summary>
    public class GoldDisplay : MonoBehaviour
    {
        /// <summary>
        /// Holds the current gold amount text.
        /// </summary>
        [SerializeField] protected Text m_text;

        /// <summary>
        /// Fires only when gold increases, never on the first set or on decreases.
        /// </summary>
        [SerializeField] UnityEngine.Events.UnityEvent onChange;

        [NonSerialized] BigInteger previousAmount;

        /// <summary>
        /// Set the text amount to the specified amount.
        /// </summary>
        /// <param name="amount">The amount of gold to display.</param>
        public void setAmount(BigInteger amount)
        {
            m_text.text = amount.ToReadable();
            // On the first call there is no previous value, so this skips it.
            if(previousAmount.Initialized && amount > previousAmount)
            {
                onChange.Invoke();
            }
            previousAmount = amount;
        }
    }
}
