/*
 * Builds one Item per definition in each category, pairing it with its saved state by GUID or with
 * a new state added to the manager state. For each category that has a default item, that item is
 * purchased and, if nothing in the category is equipped yet, equipped. Equipping goes through this
 * class, which unequips the category's current item first, so the old modifier comes off before
 * the new one is applied.
 */
namespace Dorlezo.Items
{
    using Dorlezo.Balance;
    using Dorlezo.Management;
    using Dorlezo.Util;
    using Dorlezo.Util.LitJson;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ItemManager : Manager<ItemManagerState, IItemManagerData>
    {
        public static readonly DockyardEvent<Listionary<ICategoryDefinition, Item>> m_itemsLoaded = new DockyardEvent<Listionary<ICategoryDefinition, Item>>();
        public static readonly DockyardEvent<IItemDefinition> ItemEquipped = new DockyardEvent<IItemDefinition>();

        /// <summary>
        /// Items grouped by category, kept in definition order after Start.
        /// </summary>
        private Listionary<ICategoryDefinition, Item> items;

        protected override void Start()
        {
            this.items = new Listionary<ICategoryDefinition, Item>();
            foreach (var kvp in Data.Items)
            {
                LoadDefinitions(kvp.Value);
                // The join rebuilds the category's list in the order of Data.Items, keeping only
                // loaded items whose definition is one of that category's definitions.
                items[kvp.Key] = kvp.Value.Join(this.items[kvp.Key], i => i, o => o.Definition, (i, o) => o).ToList();
            }

            foreach (var item in Data.DefaultItems)
            {
                // A default item is equipped only when its category has no equipped item, so an
                // equipped item from the saved state survives loading.
                var default_item = GetLoadedItem(item.Value);
                if (!default_item.State.Purchased)
                {
                    default_item.Purchase();
                }

                var current_item = this.items[item.Key].FirstOrDefault(i => i.State.Equiped);
                if (current_item == null)
                {
                    EquipItem(default_item);
                }
            }
        }

        internal override void PostLoad()
        {
            m_itemsLoaded.Fire(items);
        }

        private void LoadDefinitions(IEnumerable<IItemDefinition> definitions)
        {
            foreach (var d in definitions)
            {
                // Saved states are grouped by category GUID and matched by item GUID; a definition
                // with no match gets a fresh state, which is added to the manager state.
                var item_states = State.Items[d.Category.GUID];
                var item_state = item_states.FirstOrDefault(s => s.GUID == d.GUID);
                if (item_state == null)
                {
                    item_state = new ItemState(d.GUID);
                    State.Items.Add(d.Category.GUID, item_state);
                }

                var item = new Item(d, item_state);
                items.Add(d.Category, item);
            }
        }

        public Dictionary<ICategoryDefinition, Item> GetEquippedItems()
        {
            var equipped = new Dictionary<ICategoryDefinition, Item>();
            foreach (var kvp in items)
            {
                // Single expects exactly one equipped item per category and throws on none or
                // several.
                equipped[kvp.Key] = this.items[kvp.Key].Single(i => i.State.Equiped);
            }
            return equipped;
        }

        public IEnumerable<IModifierDefinition> GetModifiers()
        {
            var equiped = GetEquippedItems();
            return equiped.Select(i => i.Value.Definition.Modifier).Where(m => !m.IsEmpty);
        }

        internal Item GetLoadedItem(IItemDefinition definition)
        {
            // Looks up the item by GUID within its definition's category and throws, naming the
            // category and item, when nothing matches.
            var item = items[definition.Category].FirstOrDefault(i => i.Definition.GUID == definition.GUID);
            if (item == null)
            {
                throw new Exception("Unable to find item: " + definition.Category + ">" + definition.Name);
            }
            return item;
        }

        public void Purchase(Item item)
        {
            item.Purchase();
        }

        public void EquipItem(Item item)
        {
            // Throws if the item was not purchased, before the previous item is unequipped.
            if (!item.State.Purchased)
            {
                throw new Exception("Attempted to equip item that was not purchased!");
            }

            // Unequip current item in this category
            var current_item = items[item.Definition.Category].FirstOrDefault(i => i.State.Equiped);
            // If the item being equipped is already the equipped one, it is unequipped here and
            // equipped again below, so its modifier is removed and reapplied.
            if (current_item != null)
            {
                current_item.Unequip();
            }

            item.Equip();
            // Fires after the swap, so listeners see the new item already equipped.
            ItemEquipped.Fire(item.Definition);
        }

        public List<Item> GetCategory(ICategoryDefinition category)
        {
            return items[category];
        }

        internal override string Key { get { return "Items"; } }
    }

    public class ItemManagerState : ManagerState
    {
        /// <summary>
        /// Item states keyed by category GUID.
        /// </summary>
        [SerializeField]
        internal Listionary<string, ItemState> Items
        {
            get;
            private set;
        }

        internal override void InitialSetup()
        {
            Items = new Listionary<string, ItemState>();
        }
    }

    /// <summary>
    /// Saved flags for one item, tied to its definition by GUID.
    /// </summary>
    public class ItemState
    {
        internal ItemState(string guid)
        {
            GUID = guid;
        }

        [SerializeField]
        public bool Equiped
        {
            get;
            internal set;
        }

        [SerializeField]
        public bool Purchased
        {
            get;
            internal set;
        }

        [SerializeField]
        internal string GUID
        {
            get;
            private set;
        }
    }
}
