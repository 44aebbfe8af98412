/*
 * Reward of a fixed gold amount, scaled by the data multiplier at construction. INSTANT collection
 * adds the gold to the bank; other collection types go through RewardManager's gold dropper, with
 * LERP passed as a flag.
 */
using Dorlezo.Util.LitJson;
using Dorlezo.GameMath;
using Dorlezo.Items;
using Dorlezo.Managers;

namespace Dorlezo.Rewards.Types
{
    public class GoldReward : Reward
    {
        [SerializeField] BigInteger gold;
        [SerializeField] IRarityDefinition rarity;

        public GoldReward(RewardData data, BigInteger gold, IRarityDefinition rarity) : base(data) {
            // Scaled once here; UpdateValue is empty, so the amount never changes after
            // construction, frozen or not.
            this.gold = BigInteger.MultiplyFloating(gold, Data.Multiplier);
            this.rarity = rarity;
        }

        protected override void Collect(CollectionType type, string itemID)
        {
            // Unlike the premium and alternate rewards, the instant path passes no item ID or
            // source label to the bank.
            if (type == CollectionType.INSTANT)
                Bank.Instance.addGold(gold);
            else
            {
                RewardManager.m_gold_dropper.DropMulti(gold, type == CollectionType.LERP, itemID, "reward");
            }
        }

        protected override void UpdateValue()
        {

        }

        public override string ReadableName { get { return gold.ToReadable(4) + " Gold"; } }

        public override string Value { get { return (gold.ToReadable(4)); } }

        public override string ReadableDescription { get { return "Oooh, shiny."; } }
        public override IRarityDefinition Rarity { get { return rarity; } }
    }
}
