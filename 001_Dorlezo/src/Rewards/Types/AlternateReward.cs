/*
 * Reward of alternate currency shown as Shards, scaled by the data multiplier and rounded up at
 * construction. INSTANT collection credits the bank directly; any other collection type goes
 * through RewardManager's alternate dropper, with LERP passed as a flag.
 */
using Dorlezo.Items;
using Dorlezo.Managers;
using Dorlezo.Util.LitJson;

namespace Dorlezo.Rewards.Types
{
    public class AlternateReward : Reward
    {
        [SerializeField] int alternate;
        [SerializeField] IRarityDefinition rarity;

        public AlternateReward(RewardData data, int alternate, IRarityDefinition rarity) : base(data)
        {
            this.rarity = rarity;
            // The base constructor has already stored Data, so the multiplier is available: 10
            // with a multiplier of 1.25 gives 12.5, stored as 13.
            this.alternate = (int)System.Math.Ceiling(alternate * Data.Multiplier);
        }

        protected override void Collect(CollectionType type, string itemID)
        {
            if (type == CollectionType.INSTANT)
                Bank.Instance.addAlternate(alternate, itemID, "reward");
            else
            {
                RewardManager.m_alternate_dropper.DropMulti(alternate, type == CollectionType.LERP, itemID, "reward");
            }
        }

        /// <summary>
        /// The amount is fixed at construction, so there is nothing to recalculate.
        /// </summary>
        protected override void UpdateValue()
        {
        }

        public override string ReadableName { get { return alternate + " Shards"; } }

        public override string Value { get { return alternate.ToString(); } }

        public override string ReadableDescription
        {
            get { return "Buy special rewards in the Card Tree!"; }
        }

        public override IRarityDefinition Rarity { get { return rarity; } }
    }
}
