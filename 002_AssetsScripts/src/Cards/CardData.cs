/*
 * Card asset giving the card key, sprite, maximum level, base and scaling costs, a scaling
 * coefficient and power, and the levelable modifiers it applies, all read-only through the
 * card-data interface.
 */
using Assets.Scripts.Balance;
using Assets.Scripts.Utilities;
using Dorlezo.Balance;
using Dorlezo.GameMath;
using Dorlezo.PlayerCards;
using UnityEngine;

namespace Assets.Scripts.Cards
{
	[CreateAssetMenu(menuName = "Data/Card")]
	public class CardData : SerializableObject, ICardData
	{
	    [SerializeField] private UnityEngine.Sprite m_sprite;
        [SerializeField] private string m_card_key;
        [SerializeField] private int m_max_level;
        [SerializeField] private int m_scaling_cost;
        [SerializeField] private int m_base_cost;
        [SerializeField] private Assets.Scripts.Utilities.Properties.UnityRational m_scalingCoeff;
        [SerializeField] private double m_scalingPow;
        [SerializeField] private Assets.Scripts.Balance.LevelableModification[] modifications;
        public string CardKey { get { return m_card_key; } }
        public int MaxLevel { get { return m_max_level; } }
        /// <summary>
        /// Converted from the serialized form on every read.
        /// </summary>
        public Rational ScalingCoeff { get { return m_scalingCoeff.ToRational(); } }
        public double ScalingPow { get { return m_scalingPow; } }
        public int BaseCost { get { return m_base_cost; } }
        public int ScalingCost { get { return m_scaling_cost; } }
        /// <summary>
        /// The serialized array is returned directly, so callers see the same instances; storing
        /// another interface implementation into it throws through array covariance.
        /// </summary>
        public ILevelableModifierDefinition[] Modifications { get { return modifications; } }
        public Sprite Sprite { get { return m_sprite; } }
	}
}
