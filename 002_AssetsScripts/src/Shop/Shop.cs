/*
 * Builds and manages one shop tab's items. Load gathers definitions from the serialized list and
 * from any ShopInventory components, then creates one hidden instance per definition under this
 * transform. It also shows a "new" alert while any item reports New. Load must run before the
 * other methods, which work on the created items. Lookups match items by definition name.
 * SnapToItem scrolls horizontally to an item's share of all active children, counting the ones
 * that existed before loading.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Shop.Items;
using Assets.Scripts.Tutorials;
using Assets.Scripts.UI.Store;
using Assets.Scripts.Utilities.Setup;
using UnityEngine;
using Utilities.Extensions;

namespace Assets.Scripts.Shop
{
    public class Shop : MonoBehaviour, Loadable
    {
        [SerializeField]
        ReorderableList_ShopItem itemList;
        [SerializeField]
        Pointer pointer;
        [SerializeField]
        GameObject newAlert;
        [SerializeField]
        UnityEngine.Events.UnityEvent m_OnLoad;
        [SerializeField]
        UnityEngine.UI.ScrollRect scroll;
        [SerializeField]
        TabbedShop shop;
        [SerializeField]
        StoreTab tab;

        AShopItem[] items;
        int initialItems;

        public void Load()
        {
            var definitions = LoadDefinitions();

            // Counts the active children that were present before any items are spawned, so
            // SnapToItem can offset item positions past them.
            initialItems = transform.Cast<Transform>().Count(t => t.gameObject.activeInHierarchy);

            items = new AShopItem[definitions.Count];
            for (int i = 0; i < definitions.Count; i++)
            {
                var def = definitions[i];
                var inst = def.CreateInstance();
                // Passing false keeps the instance's local layout values rather than its world
                // position.
                inst.transform.SetParent(transform, false);

                items[i] = inst;
                inst.SetVisible(false);
                inst.NewStatusChanged += NewStatusChanged;
            }

            // Sets the alert once for the initial states; after that, each item's NewStatusChanged
            // event refreshes it.
            NewStatusChanged();

            if (m_OnLoad != null)
                m_OnLoad.Invoke();
        }

        void NewStatusChanged()
        {
            if (newAlert != null) newAlert.SetActive(items.Any(i => i.New));
        }

        List<ShopItemDefinition> LoadDefinitions()
        {
            var definitions = new List<ShopItemDefinition>();
            definitions.AddRange(itemList.List);

            var inventories = GetComponents(typeof(ShopInventory)).Cast<ShopInventory>().ToArray();
            // Items from the serialized list come first, followed by each ShopInventory's items in
            // component order.
            definitions.AddRange(inventories.SelectMany(i => i.GetItems()));

            return definitions;
        }

        public void SetVisible(bool visible)
        {
            // Does nothing before Load has created the items.
            if (items == null) return;
            foreach (var item in items)
            {
                // A destroyed item compares equal to null in Unity, so it is logged and skipped
                // rather than stopping the loop.
                if (item == null)
                {
                    Debug.LogError("NULL IN THE LOOP " + gameObject.name);
                    continue;
                }
                item.SetVisible(visible);
            }
        }

        public void PointAtItem(ShopItemDefinition item)
        {
            var instance = GetItem(item);
            pointer.Point(instance.TutorialMarker);
        }

        public void SnapToItem(ShopItemDefinition item)
        {
            shop.openTabIfClosed(tab);
            var instance = GetItem(item);
            var activeItems = items.Where(i => i.gameObject.activeInHierarchy);

            // Positions start after the pre-existing children; with 2 of them and active items A,
            // B and C, snapping to B gives index 3 of 5, a normalized position of 0.6.
            int count = initialItems;
            int itemIndex = 0;
            //Local scrolls should be handled by nested scrolling.
            foreach (var i in activeItems)
            {
                if (i == instance)
                    itemIndex = count;
                count++;
            }
            // An instance that is not active leaves itemIndex at 0 and scrolls to the start.
            var t = (float)itemIndex / count;
            scroll.horizontalNormalizedPosition = t;
        }

        AShopItem GetItem(ShopItemDefinition item)
        {
            // Matches on the definition's Name, so the first item with that name is returned.
            var instance = items.FirstOrDefault(i => i.ItemDefinition.Name == item.Name);
            if (instance == null)
                throw new System.Exception("Unable to get instance of item with name: " + item.name);
            return instance;
        }
    }
}
