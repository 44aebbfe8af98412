/*
 * Gold reward worth a fraction of the gold value of LevelManager's MaxLevel, scaled by the data
 * multiplier. It recalculates through UpdateRewardValue whenever LevelManager's level-changed
 * event fires, so a frozen reward keeps its amount, and each recalculation fires OnValueChanged.
 * The constructor hooks the event and computes the amount; Construct, from the Constructible
 * interface, only hooks the event.
 */
using Dorlezo.Util.LitJson;
using Dorlezo.GameMath;
using Dorlezo.Items;
using Dorlezo.Managers;

namespace Dorlezo.Rewards.Types
{
    public class RelativeGoldReward : Reward, Constructible
    {
        [SerializeField] BigInteger gold;
        [SerializeField] float relativeGold;
        [SerializeField] IRarityDefinition rarity;

        /// <summary>
        /// Not marked SerializeField; while false, the first read of Value recalculates the amount.
        /// </summary>
        bool calculated = false;

        public RelativeGoldReward(RewardData data, float relativeGold, IRarityDefinition rarity) : base(data)
        {
            this.relativeGold = relativeGold;
            this.rarity = rarity;
            Hook();
            UpdateValue();
        }

        void Hook()
        {
            // Hooks UpdateRewardValue rather than UpdateValue, so the frozen check applies to
            // level changes.
            LevelManager.m_level_changed.StrippedEvent += UpdateRewardValue;
        }

        protected override void Collect(CollectionType type, string itemID)
        {
            // Collects whatever amount the last recalculation stored.
            if (type == CollectionType.INSTANT)
                Bank.Instance.addGold(gold);
            else
            {
                RewardManager.m_gold_dropper.DropMulti(gold, type == CollectionType.LERP, itemID, "relative reward");
            }
        }

        protected override void UpdateValue()
        {
            calculated = true;

            BigInteger levelValue = GameManager.Instance.LevelManager.MaxLevel.GoldValue;

            // The fraction and multiplier are combined first: a level gold value of 1000,
            // relativeGold 0.5 and multiplier 2 give MultiplyFloating(1000, 1.0).
            gold = BigInteger.MultiplyFloating(levelValue, relativeGold * Data.Multiplier);

            OnValueChanged.Fire();
        }

        public override string ReadableName { get { return Value + " Gold"; } }

        public override string Value
        {
            get
            {
                if (!calculated)
                {
                    UpdateValue();
                }
                return gold.ToReadable(4);
            }
        }

        public override string ReadableDescription { get { return "Oooh, shiny."; } }
        public override IRarityDefinition Rarity { get { return rarity; } }

        void Constructible.Construct()
        {
            Hook();
        }
    }
}
