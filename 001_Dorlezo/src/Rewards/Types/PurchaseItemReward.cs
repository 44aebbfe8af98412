/*
 * Reward that grants one specific item. Collecting looks up the loaded Item for the stored
 * definition through the ItemManager and purchases it unless it is already purchased. Name, value
 * and rarity come from the item definition and the description from its modifier. It is enablable,
 * and enabling equips the item.
 */
using Dorlezo.Util.LitJson;
using Dorlezo.Balance;
using Dorlezo.Items;
using Dorlezo.Management;
using Dorlezo.Util;

namespace Dorlezo.Rewards.Types
{
    public class PurchaseItemReward : Reward
    {
        [SerializeField] IItemDefinition itemDefinition;

        public PurchaseItemReward(RewardData data, IItemDefinition itemDefinition) : base(data)
        {
            this.itemDefinition = itemDefinition;
        }
        protected override void Collect(CollectionType type, string itemID)
        {
            ItemManager im = ManagerPack.GetManager<ItemManager>();
            Item item = im.GetLoadedItem(itemDefinition);
            // An item already purchased is left alone, so collecting again has no effect; the
            // collection type and item ID are not used.
            if (!item.State.Purchased)
            {
                im.Purchase(item);
            }
        }
        protected override void UpdateValue()
        {
        }

        public override string Value
        {
            get
            {
                return itemDefinition.DisplayName;
            }
        }
        public override string ReadableName { get { return itemDefinition.DisplayName; } }

        public override string ReadableDescription
        {
            get
            {
                IModifierDefinition mod = itemDefinition.Modifier;
                // The modifier's name followed by its readable change.
                return mod.ReadableName + " " + mod.ReadableChange();
            }
        }
        public override IRarityDefinition Rarity { get { return itemDefinition.Rarity; } }
        public override bool Enablable { get { return true; } }
        public override string EnableDescription { get { return "Equip"; } }

        public override void SetEnabled(bool enabled)
        {
            // Only true is accepted; passing false fails the assertion.
            Assert.True(enabled, "Only equiping is supported, not un-equiping");
            ItemManager im = ManagerPack.GetManager<ItemManager>();
            im.EquipItem(im.GetLoadedItem(itemDefinition));
        }
    }
}
