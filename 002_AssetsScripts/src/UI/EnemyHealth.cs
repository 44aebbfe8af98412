using UnityEngine;
using UnityEngine.UI;
using Dorlezo.GameMath;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Handles the information displayed concerning an enemy's health.
    /// </summary>
    public class EnemyHealth : MonoBehaviour
    {
        /// <summary>
        /// Text to hold information on the current health level.
        /// </summary>
        [SerializeField] protected Text m_text;
        /// <summary>
        /// Image filled according to the current health level.
        /// </summary>
        [SerializeField] protected Image m_health_bar;

        /// <summary>
        /// Set the amount of health to present to the player.
        /// </summary>
        /// <param name="amount">How much health.</param>
        /// <param name="max">Max amount of health.</param>
        public void setAmount(BigInteger amount, BigInteger max)
        {
            // The bar is always reset to full here; max is not used.
            m_text.text = $"{amount.ToReadable(integerUnit: string.Empty)} HP";
            m_health_bar.fillAmount = 1;
        }

        public void UpdateAmount(BigInteger amount, float percent)
        {
            m_text.text = $"{amount.ToReadable(integerUnit: string.Empty)} HP";
            // percent is a 0–1 fill fraction supplied by the caller.
            m_health_bar.fillAmount = percent;
        }
    }
}
