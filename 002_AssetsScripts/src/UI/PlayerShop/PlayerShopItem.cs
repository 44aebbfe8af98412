/*
 * Shows one shop item: name, modifier bonus, icon, rarity look, lock state, cost and equip status.
 * SetItem fills the view and subscribes to the restriction's change, the item's state change and
 * premium balance changes, and OnDestroy removes these. Purchase asks for confirmation, spends the
 * cost and hands the item to the manager, or opens the currency shop when the cost cannot be
 * afforded. Equip previews the item through the shop's callback and equips it once it is
 * purchased.
 */
using NordeVex.Encryption;
using Dorlezo.Balance;
using Dorlezo.Items;
using Dorlezo.Managers;
using Dorlezo.Util;
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Utilities;
using Assets.Scripts.Items;
using Assets.Scripts.Shop;
using Assets.Scripts.UI.Store;

namespace Assets.Scripts.UI.PlayerShop
{
    public class PlayerShopItem : MonoBehaviour
    {
        private ItemManager manager;
        private Item item;
        private ItemDefinition definition;
        public Item Item { get { return this.item; } }
        public ItemDefinition Definition { get { return this.definition; } }

        [SerializeField]
        private Text itemName;
        [SerializeField]
        private Text cost;
        [SerializeField]
        private Image costIcon;

        [SerializeField]
        private Text bonusName;
        [SerializeField]
        private Text bonusValue;

        [SerializeField]
        private Text status;

        [SerializeField]
        private Button equipButton;

        [SerializeField]
        private GameObject locker;
        [SerializeField]
        private GameObject data;
        [SerializeField]
        private Text lockReason;

        [SerializeField]
        private RarityMapper rarityMapper;


        [SerializeField]
        private GameObject previewRoot;
        [SerializeField]
        private Transform lowerBar;

        [SerializeField]
        private Image icon;
        [SerializeField]
        private Image background;
        [SerializeField]
        private AspectRatioFitter m_fitter;
        [SerializeField]
        private AspectRatioFitter.AspectMode m_rotatedFitterMode;

        [SerializeField]
        private Color lockedIconColor;
        [SerializeField]
        private Color lockedBackgroundColor;
        [SerializeField]
        private Color unlockedColor;

        [SerializeField]
        private UnityEngine.Events.UnityEvent showEquiped;
        [SerializeField]
        private UnityEngine.Events.UnityEvent showUnequiped;
        [SerializeField]
        private UnityEngine.Events.UnityEvent showPreview;

        /// <summary>
        /// This is true while the equipped look is shown, so showUnequiped runs only when the item
        /// leaves the equipped state.
        /// </summary>
        private bool showingEquiped;

        /// <summary>
        /// Subscribes to the restriction, the item state and the premium balance. OnDestroy
        /// unsubscribes.
        /// </summary>
        public void SetItem(ItemManager manager, Item item, Action<PlayerShopItem> previewCall)
        {
            this.manager = manager;
            this.item = item;
            definition = (ItemDefinition)item.Definition;

            IModifierDefinition modifier = definition.Modifier;

            itemName.text = definition.DisplayName;
            bonusName.text = (definition.ReadableName ?? string.Empty).ToUpper();
            bonusValue.text = modifier.IsEmpty ? string.Empty : modifier.ReadableChange();
            if (Definition.IsRotated)
                m_fitter.aspectMode = m_rotatedFitterMode;
            icon.sprite = definition.Sprite;
            icon.enabled = definition.Sprite != null;
            // Rotate adds SpriteRotation degrees around z to the icon's current rotation.
            icon.transform.Rotate(0, 0, definition.SpriteRotation);

            var rarity = (RarityDefinition)item.Definition.Rarity;
            rarityMapper.Apply(rarity);

            definition.Restriction.OnChange += SetLocked;
            // The lock state is applied once now, so it is correct before any change event.
            SetLocked(definition.Restriction.Passed);

            item.OnStateChange.Event += OnStateChange;

            // Triggering showPreview, as Equip does, calls previewCall with this item.
            showPreview.AddListener(() => previewCall(this));
            // The view starts in the unequipped look with showingEquiped false, and OnStateChange
            // then switches to equipped if needed.
            showUnequiped.Invoke();

            OnStateChange();
            HidePreview();

            Bank.m_premium_balance_change.Event += UpdateAffordability;
        }

        public void ShowPreview() { previewRoot.gameObject.SetActive(true); }
        public void HidePreview() { previewRoot.gameObject.SetActive(false); }

        private void OnDestroy() {
            // A view whose SetItem never ran has no subscriptions to remove.
            if (item == null)
                return;
            definition.Restriction.OnChange -= SetLocked;
            item.OnStateChange.Event -= OnStateChange;
            Bank.m_premium_balance_change.Event -= UpdateAffordability;
        }

        public void Purchase() {
            //Sanity check
            if (!this.definition.Restriction.Passed)
                return;

            //Already purchased
            if (this.item.State.Purchased)
                return;

            // Spending goes through a confirmation dialog, and the manager records the purchase
            // only inside the callback given to Consume. Without the funds, the currency shop pops
            // up instead.
            if (this.definition.Cost.CanAfford) {
                String dialogMessage = string.Format("Please confirm that you want to spend {0} {1} on the item '{2}'", Definition.Cost.Readable, Definition.Cost.CurrencyName, Definition.DisplayName);
                ConfirmationDialog.ShowDialog(dialogMessage, () => {
                    Definition.Cost.Consume(() => {
                        manager.Purchase(item);
                    });
                }, null);
            } else {
                PopupShop.Popup();
            }
        }

        private void Purchased() {
            manager.EquipItem(item);
        }

        public void Equip() {
            // Invoking showPreview runs the previewCall listener, so equipping also previews.
            // Unpurchased items are only previewed.
            showPreview.Invoke();
            if (item.State.Purchased)
                manager.EquipItem(item);
        }

        private void OnStateChange() {
            if (item.State.Equiped) {
                showEquiped.Invoke();
                showingEquiped = true;
                status.text = "Equipped";
            } else if (!item.State.Equiped && showingEquiped) {
                showUnequiped.Invoke();
                showingEquiped = false;
            }

            // Zero amounts are passed because the handler ignores them.
            UpdateAffordability((ProtectedInt)0, (ProtectedInt)0);

            // Purchased items hide the cost bar and show "Purchased" unless they are equipped.
            // Unpurchased items show the cost, the cost icon and an empty status.
            if (item.State.Purchased) {
                lowerBar.gameObject.SetActive(false);

                if (!item.State.Equiped)
                    status.text = "Purchased";

            } else {
                cost.text = Definition.Cost.Readable;
                Sprite icon = ShopCostMetaData.GetData(Definition.Cost).Sprite;
                costIcon.enabled = icon != null;
                costIcon.sprite = icon;
                status.text = string.Empty;

                lowerBar.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The argument is true when the restriction is passed. Unlocking restores the rarity
        /// colors through rarityMapper, and locking sets the locked background. The reason text is
        /// set in both cases.
        /// </summary>
        private void SetLocked(bool unlocked) {
            locker.SetActive(!unlocked);
            data.SetActive(unlocked);
            icon.color = unlocked ? unlockedColor : lockedIconColor;

            if (unlocked)
                rarityMapper.Apply((RarityDefinition)item.Definition.Rarity);
            else
                background.color = lockedBackgroundColor;
            lockReason.text = "Locked until " + definition.Restriction.Reason;
        }

        private void UpdateAffordability(ProtectedInt premium, ProtectedInt delta) {
            // Both amounts are ignored, and the equip button is always left interactable.
            equipButton.interactable = true;
        }
    }

}
