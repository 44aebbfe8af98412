/*
 * Reward of premium currency shown as Gems, scaled by the data multiplier and rounded up at
 * construction. INSTANT collection credits the bank with the item ID and a "reward" label; other
 * collection types go through RewardManager's premium dropper, with LERP passed as a flag.
 */
using Dorlezo.Util.LitJson;
using Dorlezo.Items;
using Dorlezo.Managers;

namespace Dorlezo.Rewards.Types
{
    public class PremiumReward : Reward
    {
        [SerializeField] int premium;
        [SerializeField] IRarityDefinition rarity;

        public PremiumReward(RewardData data, int premium, IRarityDefinition rarity) : base(data)
        {
            this.rarity = rarity;
            // 3 with a multiplier of 1.5 gives 4.5, stored as 5.
            this.premium = (int)System.Math.Ceiling(premium * Data.Multiplier);
        }

        protected override void Collect(CollectionType type, string itemID)
        {
            if (type == CollectionType.INSTANT)
                Bank.Instance.addPremium(premium, itemID, "reward");
            else
            {
                RewardManager.m_premium_dropper.DropMulti(premium, type == CollectionType.LERP, itemID, "reward");
            }
        }

        protected override void UpdateValue()
        {
        }

        public override string ReadableName { get { return premium + " Gems"; } }

        public override string Value { get { return premium.ToString(); } }

        public override string ReadableDescription
        {
            get { return "Oooh, even more shiny!"; }
        }

        public override IRarityDefinition Rarity { get { return rarity; } }
    }
}
