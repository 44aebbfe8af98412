/*
 * Supplies the shop with one hero item per hero the manager holds, in the same order, each a fresh
 * clone of the template item set to that hero's definition. The cast requires every definition to
 * be a HeroAvatarDefinition, and each call makes new clones.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Shop;
using Assets.Scripts.Shop.Items.HeroItems;
using Dorlezo.Heros;
using Dorlezo.Management;
using UnityEngine;

namespace Assets.Scripts.Heros
{

    public class HeroShopInventory : MonoBehaviour, ShopInventory
    {

        [SerializeField]
        private HeroItemDefinition shopDefinition;

        public List<ShopItemDefinition> GetItems()
        {
            HeroManager manager = ManagerPack.GetManager<HeroManager>();
            List<HeroAvatarDefinition> definitions = manager.Heros.Select(h => h.Definition).Cast<HeroAvatarDefinition>().ToList();

            List<ShopItemDefinition> items = new List<ShopItemDefinition>();

            foreach (HeroAvatarDefinition definition in definitions)
            {
                HeroItemDefinition item = Instantiate(shopDefinition);
                item.Hero = definition;

                items.Add(item);
            }

            return items;
        }
    }

}
