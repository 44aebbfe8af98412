/*
 * Base for every reward: holds its RewardData and tracks whether it has been collected and whether
 * its value is frozen. Subclasses supply Collect, UpdateValue and the display properties, while
 * CollectReward and UpdateRewardValue wrap them with the collected and frozen checks.
 */
using Dorlezo.Util.LitJson;
using Dorlezo.Balance;
using Dorlezo.Items;
using Dorlezo.Util;
using System;

namespace Dorlezo.Rewards
{
    public abstract class Reward
    {
        public DockyardEvent OnValueChanged;

        public RewardData Data { get; private set; }
        public bool Collected { get; private set; }
        public bool Frozen { get; private set; }

        /// <summary>
        /// Chains to the protected constructor so OnValueChanged exists for every instance.
        /// </summary>
        internal Reward(RewardData data) : this()
        {
            this.Data = data;
        }

        protected Reward() {
            OnValueChanged = new DockyardEvent();
        }

        abstract protected void Collect(CollectionType type, string itemID);
        internal void CollectReward(CollectionType collection_type, string itemID)
        {
            // A second collection throws unless the data allows several; Collected is set before
            // the subclass's Collect runs.
            if (!Data.AllowMultiCollection && Collected) throw new Exception("Reward already collected!");
            Collected = true;
            Collect(collection_type, itemID);
        }

        internal void FreezeReward()
        {
            // Freezing twice throws; freezing recomputes the value one last time, after which
            // UpdateRewardValue does nothing.
            if (Frozen) throw new Exception("Reward already frozen");
            Frozen = true;
            UpdateValue();
        }

        internal void UpdateRewardValue()
        {
            if (Frozen) return;
            UpdateValue();
        }

        abstract protected void UpdateValue();

        abstract public string ReadableName { get; }

        abstract public string Value { get; }
        /// <summary>
        /// By default a reward cannot be enabled, and EnableDescription and SetEnabled throw unless
        /// a subclass overrides them.
        /// </summary>
        public virtual bool Enablable { get { return false; } }
        public virtual string EnableDescription { get { throw new NotImplementedException(); } }
        public virtual void SetEnabled(bool enabled)
        {
            throw new NotImplementedException();
        }

        abstract public string ReadableDescription { get; }

        abstract public IRarityDefinition Rarity { get; }
    }
}
