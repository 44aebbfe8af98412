/*
 * Builds one category's shop grid. SetItems sorts the items and makes one item view per item under
 * itemParent. ShowSelectionState runs the inspector-set event for the selected or deselected
 * state.
 */
using Assets.Scripts.Items;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Extensions;
using Dorlezo.Balance;
using Dorlezo.GameMath;
using Dorlezo.Items;
using Dorlezo.Util;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Dorlezo.Util.Extensions;

namespace Assets.Scripts.UI.PlayerShop
{
    public class PlayerShopGrid : MonoBehaviour
    {
        [SerializeField]
        private GameObject itemPrefab;
        [SerializeField]
        private Transform itemParent;

        [SerializeField]
        private UnityEngine.Events.UnityEvent showSelected;
        [SerializeField]
        private UnityEngine.Events.UnityEvent showDeSelected;

        public void SetItems(ItemManager manager, IEnumerable<Item> items, Action<PlayerShopItem> previewCall)
        {
            // Items are sorted by restriction sort key, then by rarity ID. Views are created in
            // that order, and SetParent places each new view last, so this becomes their sibling
            // order.
            items = from i in items
                    orderby ((ItemDefinition)i.Definition).Restriction.Sort, i.Definition.Rarity.ID
                    select i;
            foreach (var item in items)
                AddItem(manager, item, previewCall);
        }

        private void AddItem(ItemManager manager, Item itemDefinition, Action<PlayerShopItem> previewCall)
        {
            var item = itemPrefab.CreateInstance<PlayerShopItem>();
            // previewCall is passed on so each item can report previews back to the shop.
            item.SetItem(manager, itemDefinition, previewCall);
            item.transform.SetParent(itemParent, false);
        }

        public void ShowSelectionState(bool state)
        {
            if (state)
                showSelected.Invoke();
            else
                showDeSelected.Invoke();
        }
    }
}
