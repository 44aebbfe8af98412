/*
 * Reward that picks one item, weighted by rarity weight, from a category's available, rewardable
 * items whose rarity ID is at least a minimum. The pick happens once in the constructor and is
 * stored in itemDefinition, which is serialized along with the category and minimum. Collecting
 * purchases the chosen item through the ItemManager without checking whether it is already owned,
 * and enabling equips it. HasItems reports whether the pool for a category and minimum is
 * non-empty.
 */
using Dorlezo.Util.LitJson;
using Dorlezo.Balance;
using Dorlezo.Items;
using Dorlezo.Managers;
using Dorlezo.Management;
using Dorlezo.Util;
using Dorlezo.Util.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Dorlezo.Rewards.Types
{
    public class RandomItemReward : Reward
    {
        [SerializeField] IItemDefinition itemDefinition;
        [SerializeField] ICategoryDefinition category;
        /// <summary>
        /// Compared against rarity IDs, so higher IDs pass the filter.
        /// </summary>
        [SerializeField] int minimumRarity;

        /// <summary>
        /// Looked up on each use, so a reward loaded from a save reaches the running game's items.
        /// </summary>
        private ItemManager itemManager { get { return ManagerPack.GetManager<ItemManager>(); } }

        public RandomItemReward(RewardData data, ICategoryDefinition category, int minimumRarity) : base(data)
        {

            this.category = category;
            this.minimumRarity = minimumRarity;

            // The pool is built from the ItemManager's current items at construction; HasItems
            // with the same arguments reports whether that pool has anything to pick from.
            Item item = GetItemPool(category, minimumRarity).RandomByWeight(i => i.Definition.Rarity.Weight);
            this.itemDefinition = item.Definition;
        }
        /// <summary>
        /// Exposes the item picked at construction.
        /// </summary>
        public IItemDefinition ChosenDefinition { get { return itemDefinition; } }

        public static bool HasItems(ICategoryDefinition category, int minimumRarity)
        {
            return GetItemPool(category, minimumRarity).Any();
        }

        private static IEnumerable<Item> GetItemPool(ICategoryDefinition category, int minimumRarity)
        {
            // The query is lazy: each call filters the category as it stands when it is
            // enumerated.
            return ManagerPack.GetManager<ItemManager>().GetCategory(category).Where(i => i.IsAvailable && i.Definition.Rarity.ID >= minimumRarity && i.Definition.Rewardable);
        }

        protected override void Collect(CollectionType type, string itemID)
        {
            var item = itemManager.GetLoadedItem(itemDefinition);
            // Unlike PurchaseItemReward, there is no check for an item already purchased.
            itemManager.Purchase(item);
        }

        protected override void UpdateValue()
        {
        }
        
        public override string ReadableName { get { return itemDefinition.DisplayName; } }

        public override string Value
        {
            get
            {   
                return itemDefinition.DisplayName;
            }
        }

        public override string ReadableDescription
        {
            get
            {
                IModifierDefinition mod = itemDefinition.Modifier;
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
            itemManager.EquipItem(itemManager.GetLoadedItem(itemDefinition));
        }
    }
}
