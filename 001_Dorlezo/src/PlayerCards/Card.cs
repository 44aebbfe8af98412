/*
 * Represents an upgradeable card whose state lives in CardData. While the card is UNLOCKED it adds
 * one registry modifier for each modification in its definition, built for its current level. It
 * keeps those modifiers in a list so they can be removed again, and leveling swaps them for
 * modifiers at the new level. The upgrade cost grows as a power of level + 1 scaled by a rational
 * coefficient, and upgrades add that cost to the recorded investment.
 */
using System;
using System.Collections.Generic;

using Dorlezo.Balance;
using Dorlezo.Managers;
using Dorlezo.Util;
using Dorlezo.GameMath;

namespace Dorlezo.PlayerCards
{
    public class Card
    {
        public CardData Data { get; private set; }

        public string ID { get { return Data.m_data.CardKey; } }
        public CardStatus Status { get { return Data.m_status; } }

        public int Level { get { return Data.m_level; } }

        public bool IsMaxLevel
        {
            get
            {
                return this.Data.m_level >= this.Data.m_data.MaxLevel;
            }
        }

        public int MaxLevel
        {
            get
            {
                return this.Data.m_data.MaxLevel;
            }
        }

        public BigInteger getUpgradeCost()
        {
            return this.getCost(Level);
        }

        public BigInteger getUpgradeValue()
        {
            return this.Data.m_investment;
        }

        /// <summary>
        /// Entry i matches Modifications[i] of the card definition; removeModifier relies on that
        /// order to find each value.
        /// </summary>
        private List<RegistryValueModifier> Modifiers;

        internal Card(CardData state)
        {
            Data = state;
            Modifiers = new List<RegistryValueModifier>();

            if (state.m_status == CardStatus.UNLOCKED)
                applyModifier();
        }


        private BigInteger getCost(int level) {
            // e.g. level 2 with ScalingPow 2 gives 3² = 9, so the cost is ScalingCoeff × 9,
            // rounded.
            double cost = Math.Pow(level + 1, this.Data.m_data.ScalingPow);
            return (BigInteger)this.multiply(this.Data.m_data.ScalingCoeff, cost).Round();
        }

        private Rational multiply(Rational rational, double value) {
            // The value becomes whole + 1/n, where n is the truncated reciprocal of the fraction
            // rounded to five places, e.g. 2.25 gives 2 + 1/4 = 9/4, so the product stays
            // rational.
            double whole = Math.Floor(value);
            double fraction = value - whole;
            fraction = Math.Round(fraction, 5);
            // A near-zero fraction adds nothing, so whole values stay whole, e.g. 4.0 becomes
            // 4 + 0/1 = 4.
            long numerator = 1L;
            if (Math.Abs(fraction) < 9E-07)
            {
                fraction = 1.0;
                numerator = 0L;
            }
            Rational factor = new Rational((long)whole, 1L) + new Rational(numerator, (long)(1.0 / fraction));
            return rational * factor;
        }

        static int m_id_tracker;

        internal void increaseLevel(bool isUpgrade = false)
        {
            // The cost at the old level is added before the level rises.
            if (isUpgrade)
                this.Data.m_investment += getUpgradeCost();
            this.Data.m_level++;
            // Removing before applying keeps the old level's modifiers from staying on the values.
            removeModifier();
            applyModifier();
        }

        internal void setStatus(CardStatus status)
        {
            Data.m_status = status;
            // Any status other than UNLOCKED wipes the level and investment and removes the
            // modifiers; setting UNLOCKED applies none by itself.
            if(status != CardStatus.UNLOCKED) {
                Data.m_level = 0;
                Data.m_investment = 0;
                removeModifier();
            }
        }

        internal void applyModifier()
        {
            if (this.Data.m_status != CardStatus.UNLOCKED)
                return;
            foreach (ILevelableModifierDefinition def in this.Data.m_data.Modifications)
            {
                RegistryValueModifier m = def.CreateModifier(Level);
                GenericDynamicValue value = Registry.GetGenericValue(def.RegistryValue);
                value.AddModifier(m);
                Modifiers.Add(m);
            }
        }

        internal void removeModifier()
        {
            for (int i = 0; i < Modifiers.Count; i++)
            {
                RegistryValueModifier m = Modifiers[i];
                GenericDynamicValue value = Registry.GetGenericValue(this.Data.m_data.Modifications[i].RegistryValue);
                value.RemoveModifier(m);
            }
            Modifiers.Clear();
        }
    }

    public class CardData
    {
        public int m_id;
        public int m_level;
        public BigInteger m_investment;
        public CardStatus m_status = CardStatus.LOCKED;
        [Util.LitJson.DontSerializeAttribute]
        public ICardData m_data;
    }
}
