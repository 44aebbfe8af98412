/*
 * Drives one shop entry's UI from a definition of type TData. Initialize must run first: it checks
 * and stores the definition, wires the buy button and subscribes to cost and restriction changes,
 * each of which leads to UpdateDisplay refreshing texts, colors and visibility. Cost changes
 * redraw only when the item is enabled, active and affordability has flipped against the balance
 * that UpdateDisplay last stored in previousBalance; they also refresh the New alert and its
 * one-time notification. A press runs TryPurchase, whose Consume callback leads to Purchased:
 * OnBuy effects, the subclass Purchase, then a redraw.
 */
using System;
using System.Collections;
using Assets.Scripts.Effects;
using Assets.Scripts.Notifications;
using Assets.Scripts.Restrictions;
using Assets.Scripts.Tutorials;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Extensions;
using Dorlezo.GameMath;
using Dorlezo.Managers;
using Dorlezo.Tutorials;
using Dorlezo.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Shop
{
    /// <summary>
    /// Base class for shop items that handles stuff like the buy button, descriptions, name, etc.
    /// All shop items that have a Definition which extends ShopItemDefinition should inherit from ShopItem<>,
    /// otherwise they can NOT work with the ShopList.
    /// </summary>
    public abstract class ShopItem<TData> : AShopItem where TData : ShopItemDefinition
    {
        // Serialized privates
        [SerializeField]
        protected Image icon;
        [SerializeField]
        protected Button buyButton;
        [SerializeField]
        protected Text buyText;
        [SerializeField]
        protected Text costText;
        [SerializeField]
        protected Image costIcon;
        [SerializeField]
        protected Text nameText;
        [SerializeField]
        protected Text lockedNameText;
        [SerializeField]
        protected Text description;
        [SerializeField]
        protected Text detail;
        /// <summary>
        /// Tints the card itself, available or unavailable; Awake makes it collect its renderers
        /// before any color is set.
        /// </summary>
        [SerializeField]
        private UIColorController swapper;
        [SerializeField]
        private Text restrictionReason;
        [SerializeField]
        private GameObject restrictionBackground;
        [SerializeField]
        private RectTransform tutorialMarker;
        [SerializeField]
        protected GameObject newAlert;
        /// <summary>
        /// The two background colors below go to every entry in coloured, picked by affordability
        /// in SetVisibilityState.
        /// </summary>
        [SerializeField]
        private Color normalBackgroundColor;
        [SerializeField]
        private Color cantAffordBackgroundColor;
        [SerializeField]
        private Color availableCardColor;
        [SerializeField]
        private Color unavailableCardColor;
        /// <summary>
        /// The time of the curve's last key sets how long a purchase flash lasts, and its value at
        /// each moment sets how far the icon blends toward iconFlashColor.
        /// </summary>
        [SerializeField]
        private AnimationCurve iconFlash;
        [SerializeField]
        private Color iconFlashColor;
        [SerializeField]
        protected UIColorController[] coloured;
        [SerializeField]
        private GameObject[] hideWhenRestricted;
        /// <summary>
        /// Only when this is on does an item that becomes New queue a notification, and the alert
        /// object must also be set.
        /// </summary>
        [SerializeField]
        private bool enableNotifications;
        [SerializeField]
        private Notification notification;
        [SerializeField]
        private bool notifyOnDebug;


        /// <summary>
        /// Starts with an empty handler so UpdateNew can invoke it without a null check.
        /// </summary>
        public sealed override event Action NewStatusChanged = () => { };


        /// <summary>
        /// The New value last shown, so the alert and event only react when it changes.
        /// </summary>
        private bool newStatus;

        /// <summary>
        /// Lets the RestrictionVisible setter skip work when asked for the state it already shows.
        /// </summary>
        private bool showingRestricted;

        protected ShopItem()
        {
        }


        /// <summary>
        /// The definition data associated with this item.
        /// </summary>
        protected TData Definition { get; private set; }
        /// <summary>
        /// Returns null if Initialize has not run yet.
        /// </summary>
        public override ShopItemDefinition ItemDefinition
        {
            get { return this.Definition; }
        }


        protected virtual void Awake()
        {
            this.swapper.FindRenderers();
        }
        /// <summary>
        /// Called from Initialize once the definition is set, so overrides can read Definition.
        /// </summary>
        protected virtual void Init()
        {
            if (this.newAlert != null)
                this.newAlert.SetActive(this.New);
        }
        /// <summary>
        /// Shows or hides the restricted overlay, copies the name into the locked label and flips
        /// every object in hideWhenRestricted the opposite way.
        /// </summary>
        public bool RestrictionVisible
        {
            set
            {
                if (this.showingRestricted == value)
                    return;

                this.showingRestricted = value;

                this.restrictionBackground.SetActive(value);
                if (this.lockedNameText != null)
                    this.lockedNameText.text = this.Name;

                foreach (var o in this.hideWhenRestricted)
                    o.SetActive(!value);
            }
        }
        /// <summary>
        /// Affordable and available gives the normal colors; either one false gives the unavailable
        /// card and cant-afford backgrounds.
        /// </summary>
        public virtual void SetVisibilityState(bool canAfford, bool isAvailable)
        {
            if (canAfford && isAvailable)
            {
                this.swapper.SetColor(this.availableCardColor);

                foreach (var c in this.coloured)
                    c.SetColor(this.normalBackgroundColor);
            }
            else
            {
                // Stopping the coroutine leaves the icon on its flash color, so the original color
                // is put back here before the card is grayed.
                if (this.flashRoutine != null)
                    StopCoroutine(this.flashRoutine);
                if (this.flashing)
                    this.icon.color = this.originalColor;
                this.swapper.SetColor(this.unavailableCardColor);

                foreach (var c in this.coloured)
                    c.SetColor(this.cantAffordBackgroundColor);
                this.flashing = false;
            }
        }

        /// <summary>
        /// Meant to run once per item: each call adds another buy-button listener and another pair
        /// of change subscriptions.
        /// </summary>
        public override void Initialize(ShopItemDefinition definition)
        {
            Assert.NotNull(definition, "Null definition!");
            // The as cast gives null for a definition of the wrong type, which the next assertion
            // reports together with the expected and actual type.
            this.Definition = definition as TData;
            Assert.NotNull(this.Definition, string.Concat(this.name, ": Invalid Definition type! Expected ", typeof (TData), ", got ", definition.GetType()));

            this.buyButton.onClick.AddListener(this.TryPurchase);
            this.icon.sprite = definition.Icon;
            this.Init();

            // Cost is read once here to subscribe; the later change events all come through this
            // subscription.
            this.Cost.OnChange += this.CostChange;
            definition.VisibleRestriction.OnChange += this.RestrictionChange;
            this.UpdateDisplay();
        }
        /// <summary>
        /// The redraw is skipped while the item is disabled or inactive, but OnEnable calls this
        /// again, so a change missed while hidden is caught later.
        /// </summary>
        private void CostChange()
        {
            // Don't do any work if we can't even see this thing
            if (enabled && gameObject.activeInHierarchy && this.AffordabilityChanged())
                this.UpdateDisplay();

            this.UpdateNew();
        }
        /// <summary>
        /// Returns true when there is no previous snapshot, no current balance, the comparison
        /// throws, or the item crossed the affordability line. Example with cost 100: balance 90
        /// then 120 flips to affordable and returns true; 120 then 150 stays affordable and returns
        /// false, so nothing is redrawn.
        /// </summary>
        private bool AffordabilityChanged()
        {
            if (this.previousBalance == null)
                return true;

            if (this.Balance == null)
                return true;

            var cost = this.Cost;
            bool curCanAfford, prevCanAfford;

            try
            {
                curCanAfford = Balance.Compare(cost) >= 0;
                prevCanAfford = this.previousBalance.Compare(cost) >= 0;
            }
            catch (Exception e)
            {
                Debug.LogError("Unable to compare costs");
                Debug.LogException(e);

                return true;
            }

            if (curCanAfford && !prevCanAfford)
                return true;
            if (prevCanAfford && !curCanAfford)
                return true;

            return false;
        }
        /// <summary>
        /// Definition is null until Initialize, so enabling before that does nothing.
        /// </summary>
        private void OnEnable()
        {
            if (this.Definition != null)
                this.CostChange();
        }

        /// <summary>
        /// The visibility flag passed in is ignored; UpdateDisplay reads IsVisible again.
        /// </summary>
        private void RestrictionChange(bool visible)
        {
            this.UpdateDisplay();
        }

        /// <summary>
        /// Runs after currency was consumed: completes the linked tutorial if one is set, clears
        /// the New alert, restarts the icon flash and plays the purchase sound.
        /// </summary>
        protected void OnBuy()
        {
            if (this.Definition.CompleteOnBuy != null)
            {
                var tracker = Dorlezo.Management.ManagerPack.GetManager<TutorialTracker>();
                var tut = tracker.GetTutorial(this.Definition.CompleteOnBuy);
                tracker.Complete(tut);
            }
            if (this.newAlert != null)
                this.newAlert.SetActive(false);
            // A flash already running is stopped before the new one starts; FlashIcon keeps the
            // saved original color because flashing is still true.
            if (this.flashing)
                StopCoroutine(this.flashRoutine);

            this.flashRoutine = this.FlashIcon();
            StartCoroutine(this.flashRoutine);

            GlobalSounds.Play(GlobalSound.Purchase);
        }
        private IEnumerator flashRoutine;
        /// <summary>
        /// Runs as a coroutine, one loop pass per frame, from the flash color back to originalColor
        /// along the curve, then clears flashing and its own handle.
        /// </summary>
        private IEnumerator FlashIcon()
        {
            // The color is saved only when no flash is running, so a restarted flash does not save
            // the flash tint as the original.
            if (!this.flashing)
                this.originalColor = this.icon.color;
            this.flashing = true;

            // Indexing the last key throws if the curve has no keys.
            float duration = this.iconFlash[this.iconFlash.length - 1].time;
            float time = 0;

            this.icon.color = this.iconFlashColor;
            while (time <= duration)
            {
                float lerp = this.iconFlash.Evaluate(time);
                this.icon.color = Color.Lerp(this.originalColor, this.iconFlashColor, lerp);
                time += Time.deltaTime;
                // Waits one frame before advancing time by that frame's delta.
                yield return 0;
            }
            this.icon.color = this.originalColor;
            this.flashing = false;

            this.flashRoutine = null;
        }
        private bool flashing;
        private Color originalColor;

        /// <summary>
        /// Does nothing while the component is disabled, which is how SetVisible(false) stops
        /// redraws.
        /// </summary>
        protected virtual void UpdateDisplay()
        {
            if (!enabled)
                return;

            // With GrayWhenInvisible set, an invisible item is grayed behind the restriction
            // overlay instead of having its GameObject deactivated.
            this.SetActive(this.IsVisible);
            this.buyButton.interactable = true;

            // The affordable look needs both ShowCanAfford and ReadyToBuy, so an item that can
            // never be bought always shows as unavailable.
            this.SetVisibilityState(this.Cost.ShowCanAfford && this.ReadyToBuy, this.IsVisible);

            this.nameText.text = this.Name;
            this.description.text = this.Description;

            this.costText.text = this.Cost.Readable;
            this.buyText.text = this.BuyText;

            this.restrictionReason.text = this.Name + " Unlocked at " + this.Definition.VisibleRestriction.Reason;
            if (this.detail != null)
                this.detail.text = this.Detail ?? string.Empty;
            if (this.costIcon != null)
                this.costIcon.sprite = ShopCostMetaData.GetData(this.Cost).Sprite;

            // Stored as the snapshot AffordabilityChanged compares against at the next cost
            // change.
            this.previousBalance = this.Balance;
        }
        /// <summary>
        /// Acts only when the alert object exists and New differs from the stored status: it
        /// toggles the alert, raises NewStatusChanged and may notify.
        /// </summary>
        private void UpdateNew()
        {
            if (this.newAlert != null)
            {
                var isNew = this.New;
                if (isNew != this.newStatus)
                {
                    this.newStatus = isNew;
                    this.newAlert.SetActive(isNew);

                    this.NewStatusChanged();

                    // notified is never reset, so an item queues at most one notification in its
                    // lifetime.
                    if (isNew && !this.notified && this.enableNotifications)
                        this.Notify();
                }
            }
        }
        private bool notified;
        /// <summary>
        /// In debug builds without notifyOnDebug this returns before notified is set, so the item
        /// can still notify later if that setting changes.
        /// </summary>
        private void Notify()
        {
            if (Debug.isDebugBuild && !this.notifyOnDebug)
                return; // Don't notify in debug.
            
            this.notified = true;

            var notice = new Notification(this.notification)
            {
                icon = this.Definition.Icon,
                message = this.Name + " is now available for purchase!"
            };

            NotificationManager.Enqueue(notice);
        }
        /// <summary>
        /// Overrides can change how the IsVisible result is shown; UpdateDisplay calls this on
        /// every redraw.
        /// </summary>
        protected virtual void SetActive(bool active)
        {
            if (this.Definition.GrayWhenInvisible)
                this.RestrictionVisible = !active;
            else
                this.gameObject.SetActive(active);
        }

        /// <summary>
        /// A failed visibility restriction shows its reason and stops. Otherwise, with ReadyToBuy
        /// and AutoConsume both true, the cost is consumed when affordable or its failure message
        /// is shown when not; with AutoConsume false nothing happens here.
        /// </summary>
        protected void TryPurchase()
        {
            if (this.Definition.VisibleRestriction != null)
            {
                if (!this.Definition.VisibleRestriction.Passed)
                {
                    Toast.Popup("Unlocked at " + this.Definition.VisibleRestriction.Reason);
                    return;
                }
            }
            if (this.ReadyToBuy)
            { 
                if (this.Cost.CanAfford)
                {
                    // Purchased runs only as the Consume callback, so the item's effect follows
                    // taking the currency.
                    if (this.AutoConsume)
                        this.Cost.Consume(this.Purchased);
                }
                else
                {
                    if (this.AutoConsume)
                        this.Cost.FailPurchase();
                }
            }
        }
        public abstract void Purchase();

        /// <summary>
        /// Redraws last so cost, name and affordability reflect what Purchase changed.
        /// </summary>
        private void Purchased()
        {
            this.OnBuy();
            this.Purchase();
            
            this.UpdateDisplay();
        }

        /// <summary>
        /// Forces updating the visible state of this item.
        /// </summary>
        /// <param name="visible">Whether or not this upgrade is visible.</param>
        public override void SetVisible(bool visible)
        {
            // Setting enabled makes UpdateDisplay and CostChange skip this item while hidden;
            // turning it back on redraws at once.
            this.enabled = visible;
            if (enabled)
                this.UpdateDisplay();
        }

        /// <summary>
        /// Whether or not this shop item automatically consumes currency and performs its function when pressed.
        /// </summary>
        public virtual bool AutoConsume { get { return true; } }
        /// <summary>
        /// The string to use for the buy button.
        /// </summary>
        public abstract string BuyText { get; }
        /// <summary>
        /// The text to use for the Description.
        /// </summary>
        public abstract string Description { get; }
        /// <summary>
        /// Optional Detail. May be null.
        /// </summary>
        public abstract string Detail { get; }
        /// <summary>
        /// The cost of this item.
        /// </summary>
        public abstract ShopCost Cost { get; }
        /// <summary>
        /// The current balance this item will check against.
        /// </summary>
        public abstract ShopCost Balance { get; }
        /// <summary>
        /// Whether or not this item is ready to buy when pressed. Default behavior is true. Should return false if this can never be
        /// purchased, such as a unique enemy that is either alive or has been killed.
        /// </summary>
        public virtual bool ReadyToBuy { get { return true; } }
        /// <summary>
        /// Whether or not this item is visible at the moment. If this returns false, this item will be enabled or disabled.
        /// </summary>
        public virtual bool IsVisible { get { return this.Definition.VisibleRestriction.Passed; } }
        /// <summary>
        /// The name to display for this item and restriction reasons.
        /// </summary>
        public virtual string Name { get { return this.Definition.Name; } }
        /// <summary>
        /// Defaults to false, so the alert and notification never trigger unless a subclass
        /// overrides this.
        /// </summary>
        public override bool New { get { return false; } }
        public override RectTransform TutorialMarker { get { return this.tutorialMarker; } }

        /// <summary>
        /// Null until the first UpdateDisplay, which makes AffordabilityChanged report a change.
        /// </summary>
        protected Dorlezo.Util.ShopCost previousBalance;
    }
}
