/*
 * Runs the cosmetic shop lightbox. It dresses the in-game player skeletons, the shop's display
 * skeleton and the swipe skeletons with equipped items, and builds one tab and item grid per
 * category. OnItemsLoaded must run first: it stores the static instance, equips the saved items
 * again and listens for later equips. Tabs and grids are built lazily on the first opening. Grid
 * items call PreviewItem to try an item on the display, PurchaseSelected buys the previewed item,
 * and SelectTab restores the equipped look when a tab is left mid-preview.
 */
using Assets.Scripts.Effects;
using Assets.Scripts.Items;
using Assets.Scripts.Shop;
using Assets.Scripts.UI.Store;
using Assets.Scripts.Lightbox;
using Assets.Scripts.Utilities.Extensions;
using Dorlezo.Items;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.Player;
using Dorlezo.Util;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PlayerShop
{
    public class PlayerShop : LightboxObject {
        /// <summary>
        /// OnItemsLoaded sets this instance, and the static ApplyToSkeleton needs it set before it
        /// is called.
        /// </summary>
        private static PlayerShop instance;

        private const string LEVEL_FORMAT = "Level {0}";

        [SerializeField]
        private GameObject tabPrefab;
        [SerializeField]
        private GameObject gridPrefab;

        [SerializeField]
        private Text m_level_text;

        [SerializeField, Header("Scene Parents")]
        private RectTransform tabParent;
        [SerializeField]
        private RectTransform gridParent;

        [SerializeField, Header("Skeletons")]
        private SkeletonAnimation m_playerDisplay;
        [SerializeField]
        private SkeletonAnimation[] m_playerActual;
        [SerializeField]
        private SkeletonAnimation[] m_playerSwipes;

        [SerializeField]
        private SkeletonAnimation[] m_playerSwipesDisplay;

        [SerializeField]
        private PlayerSlicer slicer;

        [SerializeField]
        private GameObject buyButton;

        [SerializeField]
        private Text costText;

        [SerializeField]
        private Image costIcon;

        private PlayerShopTab selectedTab;
        private List<PlayerShopTab> tabs;
        private PlayerManager m_playerManager;
        private ItemManager m_itemManager;

        /// <summary>
        /// These are the categories whose equipped items are applied to skeletons, in this order.
        /// Each one is looked up in the equipped items.
        /// </summary>
        [SerializeField]
        private CategoryDefinition[] m_applicationOrder;

        private PlayerShopItem m_previewItem = null;
        /// <summary>
        /// This stays false until the first opening builds the tabs. Until then, ItemEquipped
        /// leaves the display skeleton and the modifier list alone.
        /// </summary>
        private bool m_loaded;

        [SerializeField]
        private ModifierDisplayList m_modifierDisplay;

        [SerializeField]
        private Text m_gemDisplay;

        [SerializeField]
        private CategoryDefinition m_swipeCategory;

        private Listionary<ICategoryDefinition, Item> items;

        public void OnItemsLoaded(Listionary<ICategoryDefinition, Item> loadedItems) {
            instance = this;
            m_playerManager = ManagerPack.GetManager<PlayerManager>();
            m_itemManager = ManagerPack.GetManager<ItemManager>();
            Bank.m_premium_balance_change.Event += (premium, delta) => m_gemDisplay.text = premium.ToString();
            this.items = loadedItems;

            var equipted = m_itemManager.GetEquippedItems();
            // Each saved item is equipped again in application order, then the swipe item follows.
            // ItemEquipped is called directly, and the handler subscribes only after this, so
            // these equips reach it only through the direct calls. Because m_loaded is still
            // false, only the in-game and swipe skeletons are dressed here.
            foreach (var cat in this.m_applicationOrder) {

                var item = equipted[cat];
                m_itemManager.EquipItem(item);
                ItemEquipped(item.Definition);
            }
            var swipeItem = equipted[m_swipeCategory];
            m_itemManager.EquipItem(swipeItem);
            ItemEquipped(swipeItem.Definition);
            ItemManager.ItemEquipped.Event += this.ItemEquipped;
        }

        private void loadItems(Listionary<ICategoryDefinition, Item> items) {
            tabs = new List<PlayerShopTab>();
            foreach (var item in items)
                CreateCategory(m_itemManager, item.Key, item.Value);

            //Fresh tabs need to be hidden
            foreach (var tab in tabs)
                tab.ShowSelectionState(false);

            var equipted = m_itemManager.GetEquippedItems();
            foreach (var cat in this.m_applicationOrder) {
                var item = equipted[cat];
                ApplyToSkeleton((ItemDefinition)item.Definition, m_playerDisplay);
            }
            var swipeItem = equipted[m_swipeCategory];

            foreach (var swipe in m_playerSwipesDisplay)
                ApplyToSkeleton((ItemDefinition)swipeItem.Definition, swipe);

            updateModifiers();

            // The first tab is selected, so at least one category is needed.
            SelectTab(tabs[0]);
        }

        public void PurchaseSelected() {
            if (m_previewItem == null) return;
            m_previewItem.Purchase();
        }

        public static void ApplyToSkeleton(SkeletonAnimation skeleton) {
            instance.applyToSkeleton(skeleton);
        }

        public void applyToSkeleton(SkeletonAnimation animation) {
            var equipted = m_itemManager.GetEquippedItems();
            foreach (var cat in this.m_applicationOrder) {
                var item = equipted[cat];
                ApplyToSkeleton((ItemDefinition)item.Definition, animation);
            }
        }

        private void PreviewItem(PlayerShopItem item) {
            if (!item.Definition.Restriction.Passed) return;
            // Swipe items are previewed on every swipe display skeleton. Other items go on the
            // single display skeleton.
            if (item.Definition.Category.GUID != m_swipeCategory.GUID) {
                ApplyToSkeleton(item.Definition, m_playerDisplay);
            } else {
                foreach (var swipe in m_playerSwipesDisplay)
                    ApplyToSkeleton(item.Definition, swipe);
            }
            item.ShowPreview();
            if (m_previewItem != null)
                m_previewItem.HidePreview();
            m_previewItem = item;

            var cost = item.Definition.Cost;
            // A null cost hides the buy button. The object cast compares the reference itself.
            if ((object)cost == null)
                buyButton.SetActive(false);
            else {
                buyButton.SetActive(true);
                Sprite icon = ShopCostMetaData.GetData(cost).Sprite;
                // The cost icon is hidden when that cost type has no sprite.
                costIcon.enabled = icon != null;
                costIcon.sprite = icon;
                costText.text = item.Definition.Cost.Readable;
            }
        }

        private void ItemEquipped(IItemDefinition itemDef) {
            var item = (ItemDefinition)itemDef;
            var cat = (CategoryDefinition)item.Category;
            // Non-swipe items update the display skeleton and the modifier list only after
            // loading, because loadItems does both itself. They always update the in-game
            // skeletons.
            if (cat != m_swipeCategory) {
                if (m_loaded) {
                    ApplyToSkeleton(item, m_playerDisplay);
                    updateModifiers();
                }
                foreach (var skeleton in m_playerActual)
                    ApplyToSkeleton(item, skeleton);
            } else {
                slicer.SetParticle(item.Material);
                foreach (var swipe in m_playerSwipes) {
                    // Inactive swipe skeletons are turned on and reset before the item is applied.
                    if (!swipe.gameObject.activeInHierarchy) {
                        swipe.gameObject.SetActive(true);
                        swipe.Reset();
                    }
                    ApplyToSkeleton(item, swipe);
                }
            }
            buyButton.SetActive(false);
        }

        private void updateModifiers() {
            m_modifierDisplay.UpdateModifiers(m_itemManager.GetModifiers());
        }

        private void ApplyToSkeleton(ItemDefinition item, SkeletonAnimation skeleton) {
            CategoryDefinition cat = item.Category as CategoryDefinition;
            // An item with a skin changes the skin: SetSkin for the main category, PseudoSetSkin
            // for the others. An item without a skin attaches its sprite to the category's slot,
            // adding a SpriteAttacher the first time.
            if (!String.IsNullOrEmpty(item.Skin)) {
                if (cat.IsMain)
                    skeleton.Skeleton.SetSkin(item.Skin);
                else
                    skeleton.Skeleton.PseudoSetSkin(item.Skin);
            } else {
                SpriteAttacher attacher = skeleton.GetComponent<SpriteAttacher>() ?? skeleton.gameObject.AddComponent<SpriteAttacher>();
                attacher.Attach(item.Sprite, cat.Slot);
            }
        }

        private void CreateCategory(ItemManager manager, ICategoryDefinition category, IEnumerable<Item> items) {
            var grid = gridPrefab.CreateInstance<PlayerShopGrid>();
            // Every item in the grid reports previews to PreviewItem, and every tab reports clicks
            // to SelectTab.
            grid.SetItems(manager, items, PreviewItem);
            grid.transform.SetParent(gridParent, false);

            var tab = tabPrefab.CreateInstance<PlayerShopTab>();
            tab.Category = category;
            tab.Grid = grid;
            tab.OnSelected += SelectTab;
            tab.transform.SetParent(tabParent, false);

            tabs.Add(tab);
        }

        protected override void opening() {
            base.opening();
            // The first opening builds the tabs from the items stored by OnItemsLoaded.
            if (!m_loaded) {
                loadItems(items);
                m_loaded = true;
            }
            // The level shown is the tap damage attribute's level, refreshed on each opening.
            m_level_text.text = string.Format(LEVEL_FORMAT, m_playerManager.TapDamageAttribute.Level);
            // Any preview left over from a previous visit is hidden and dropped.
            if (m_previewItem != null) {
                m_previewItem.HidePreview();
                m_previewItem = null;
            }
            buyButton.SetActive(false);
        }

        private void SelectTab(PlayerShopTab newTab) {
            // Reselecting the current tab does nothing, so any preview stays.
            if (newTab == selectedTab)
                return;

            //Make sure to hide state
            if (selectedTab != null)
                selectedTab.ShowSelectionState(false);

            // When a tab is left while an item is previewed, the preview is hidden. That tab
            // category's equipped item is then put back on the display or swipe skeletons.
            if (m_previewItem != null && selectedTab != null) {
                m_previewItem.HidePreview();
                var equipted = m_itemManager.GetEquippedItems();
                var item = equipted[selectedTab.Category];
                if ((object)item.Definition.Category != (object)m_swipeCategory)
                    ApplyToSkeleton((ItemDefinition)item.Definition, m_playerDisplay);
                else {
                    foreach (var swipe in m_playerSwipesDisplay)
                        ApplyToSkeleton((ItemDefinition)item.Definition, swipe);
                }
            }

            m_previewItem = null;
            selectedTab = newTab;
            selectedTab.ShowSelectionState(true);
            buyButton.SetActive(false);
        }
    }
}
