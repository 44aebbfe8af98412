/*
 * Links item definitions that cost real money to store products, and turns each completed purchase
 * into an ItemManager purchase. Start builds a map from each definition's IAP to a callback and
 * registers it with the sibling IAPStoreFront under the configured category. A purchase that
 * arrives before ItemManager raises its items-loaded event is held in a queue. ItemsLoaded
 * flattens the loaded items into one list and drains that queue, and after that each purchase is
 * applied as soon as it arrives. Loaded items are matched to definitions by GUID.
 */
using Assets.Scripts.Items;
using Assets.Scripts.Shop.Items.IAPItems;
using Assets.Scripts.Shop.ShopCosts;
using NordeVex.InAppPurchase;
using Dorlezo.Items;
using Dorlezo.Management;
using Dorlezo.Util;
using Dorlezo.Util.LitJson;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;

namespace Assets.Scripts.DorlezoPurchasing.PurchaseHandlers
{
    [RequireComponent(typeof(IAPStoreFront))]
    public class PlayerItemPurchaseHandler : MonoBehaviour
    {
        [SerializeField]
        private IAPItemCategory category;

        [SerializeField]
        private ItemDefinition[] itemDefinitions;

        /// <summary>
        /// Stays null until ItemsLoaded runs, and OnPurchase uses that null to tell whether items
        /// are loaded yet.
        /// </summary>
        private List<Item> items;
        private Queue<ItemDefinition> purchaseQueue;

        private void Awake()
        {
            purchaseQueue = new Queue<ItemDefinition>();
            ItemManager.m_itemsLoaded.Event += ItemsLoaded;
        }

        private void ItemsLoaded(Listionary<ICategoryDefinition, Item> listionary)
        {
            items = new List<Item>();
            foreach (List<Item> newItems in listionary.Values)
            {
                items.AddRange(newItems);
            }

            ConsumeQueue();
        }

        private void Start()
        {
            var temp = new Dictionary<IAPDefinition, System.Action>();
            foreach (var def in itemDefinitions)
            {
                var cost = def.Cost as CashCost;
                // A definition whose cost is not a CashCost is logged and skipped, so the store
                // has no callback for it.
                if (cost == null)
                {
                    Debug.LogError("Cost was not an IAP! " + def.Name);
                    continue;
                }

                var iap = cost.IAP;
                var item = def;
                // The lambda captures this iteration's copy of the definition. Add throws if two
                // definitions carry the same IAPDefinition instance, because IAPDefinition does
                // not override Equals, so keys compare by reference.
                temp.Add(iap, () => OnPurchase(item));
            }

            GetComponent<IAPStoreFront>().Register(category, temp);
        }

        private void OnPurchase(ItemDefinition purchase)
        {
            purchaseQueue.Enqueue(purchase);

            if (items != null)
            {
                ConsumeQueue();
            }
        }

        private void ConsumeQueue()
        {
            while (purchaseQueue.Any())
            {
                ApplyPurchase(purchaseQueue.Dequeue());
            }
        }

        private void ApplyPurchase(ItemDefinition definition)
        {
            // If no loaded item has this GUID, item is null and the assertion reports the GUID.
            var item = items.FirstOrDefault(i => ((ISerializableObject)i.Definition).GUID == definition.GUID);
            Assert.NotNull(item, "No item found: " + definition.GUID);

            var itemManager = ManagerPack.GetManager<ItemManager>();
            itemManager.Purchase(item);
        }
    }
}
