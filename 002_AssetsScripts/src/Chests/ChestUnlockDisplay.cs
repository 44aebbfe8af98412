/*
 * A lightbox panel for one chest slot. It shows the slot's name, animated skeleton, status text,
 * countdown and unlock cost, and offers start, open and premium-purchase actions. ShowChest opens
 * the lightbox, binds the slot, subscribes to its state and cost changes, and moves the arrow over
 * the chosen slot. UpdateChest redraws on each state change and runs a one-second countdown while
 * the chest is unlocking. OpenChest and PurchasePremium detach from state changes and set
 * closeBlock, after which Close is ignored until the next ShowChest.
 */
using System;
using System.Collections;
using Assets.Scripts.Lightbox;
using Assets.Scripts.UI.Store;
using Assets.Scripts.Utilities.Extensions;
using Dorlezo.Chests;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.Timing;
using Dorlezo.Util.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Time = Dorlezo.Timing.Time;

namespace Assets.Scripts.Chests
{
    /// <summary>
    /// Displays items of chests with ability to unlock
    /// </summary>
    public class ChestUnlockDisplay : LightboxObject
    {
        [SerializeField]
        private Text chestName;

        [SerializeField]
        private Text description;

        [SerializeField]
        private SkeletonAnimation icon;

        [SerializeField]
        private Text timer;

        [SerializeField]
        private Text[] unlockCosts;

        [SerializeField]
        private RectTransform arrow;

        [SerializeField]
        private ChestStateDisplay[] states;

        /// <summary>
        /// Fetched in ShowChest; the button actions use it, so ShowChest must run before any of
        /// them.
        /// </summary>
        private ChestManager chestManager;

        private ChestSlot slot;

        /// <summary>
        /// Last skeleton loaded into the icon; UpdateSkeleton compares against it so the Spine
        /// asset is not reset on every redraw.
        /// </summary>
        private ChestSkeleton currentSkeleton;
            
        private bool closeBlock;

        public void ShowChest(ChestSlot newSlot, Vector2 arrowPosition)
        {
            chestManager = ManagerPack.GetManager<ChestManager>();
            
            Lightbox.Lightbox.Instance.showNext(this);

            slot = newSlot;

            var definition = (ChestDefinition) newSlot.State.ChestDefinition;
            // Plays the idle animation once on whatever skeleton the icon already holds.
            // UpdateChest below replaces it with a looping idle if the chest's skeleton differs
            // from the one last loaded.
            icon.state.SetAnimation(0, definition.Skeleton.IdleAnimation, false);

            newSlot.OnStateChange.Event += UpdateChest;
            UpdateChest();

            newSlot.OnCostChange.Event += UpdateCost;
            UpdateCost();

            MoveArrow(arrowPosition);

            // Cleared at the end so a panel blocked by an earlier open or purchase can close
            // again.
            closeBlock = false;
        }

        private void MoveArrow(Vector2 arrowPosition)
        {
            // The arrow's world x is first set to the slot's world x; its anchored x is then
            // clamped to the parent's width.
            var position = (Vector2) arrow.position;
            position.x = arrowPosition.x;
            arrow.position = position;

            var canvasRect = arrow.parent.Rect();
            var xExtent = canvasRect.rect.width / 2;
            // Half the parent width minus half the arrow width. For example, a 1000-wide parent
            // and a 40-wide arrow give 480, so anchored x stays between -480 and 480.
            xExtent -= arrow.rect.width / 2;

            position = arrow.anchoredPosition;
            position.x = Mathf.Clamp(position.x, -xExtent, xExtent);
            arrow.anchoredPosition = position;
        }

        private void UpdateCost()
        {
            unlockCosts.ForEach(c => c.text = slot.CurrentCostText);
        }

        private void UpdateChest()
        {
            var definition = (ChestDefinition) slot.State.ChestDefinition;

            UpdateSkeleton(definition.Skeleton);

            chestName.text = definition.DisplayName;

            // The first pass shows matching status objects and hides the rest. The second pass
            // only activates, turning back on any matching object that a later entry sharing the
            // same GameObject had just hidden.
            states.ForEach(c => c.Apply(slot.State.Status, false));
            states.ForEach(c => c.Apply(slot.State.Status, true));

            // Stops any countdown left from an earlier redraw so at most one runs.
            StopAllCoroutines();

            switch (slot.State.Status)
            {
                case SlotStatus.Unlocking:
                    description.text = "Chest is unlocking.";
                    StartCoroutine(ShowCountdown());
                    break;
                case SlotStatus.PendingStart:
                    // The timer text is rewritten only for PendingStart and Unlocking; other
                    // statuses keep whatever it showed last.
                    timer.text = definition.UnlockTime.ToReadable();
                    description.text = "Chest is ready to be unlocked.";
                    break;
                case SlotStatus.Enqueued:
                    description.text = "Another unlock is still in progress.";
                    break;
                case SlotStatus.PendingOpen:
                    description.text = "Chest is unlocked and ready to open.";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void UpdateSkeleton(ChestSkeleton skeleton)
        {
            if (skeleton == currentSkeleton)
            {
                return;
            }
            currentSkeleton = skeleton;

            icon.skeletonDataAsset = skeleton.Asset;
            // Reset rebuilds the skeleton from the new data asset, which has to happen before its
            // skin and animation are set.
            icon.Reset();

            icon.Skeleton.SetSkin(skeleton.SkeletonSkin);
            icon.state.SetAnimation(0, skeleton.IdleAnimation, true);
        }

        protected override void closing()
        {
            base.closing();
            slot.OnStateChange.Event -= UpdateChest;
        }

        private IEnumerator ShowCountdown()
        {
            while (slot.State.Status == SlotStatus.Unlocking)
            {
                var remaining = slot.State.UnlockTime - Time.ServerNow;
                timer.text = remaining.ToReadable();
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Opens the chest ignoring whether it's unlocked correctly or not
        /// </summary>
        public void OpenChest()
        {
            // Unlock runs before OpenSlot, so state changes caused by opening no longer redraw
            // this panel, and Close calls are ignored from then on.
            Unlock();
            chestManager.OpenSlot(slot);
            states.ForEach(s => s.Disable());
        }

        /// <summary>
        /// Starts a chest countdown.
        /// Closes the lightbox
        /// </summary>
        public void StartCountdown()
        {
            // A slot that is already unlocking has nothing to start, and the panel stays open.
            if (slot.State.Status == SlotStatus.Unlocking)
            {
                return;
            }
            
            chestManager.StartCountdown(slot);
            // Has no effect if closeBlock is set.
            Close();
        }

        /// <summary>
        /// Opens the chest regardless of when it will be done.
        /// </summary>
        public void PurchasePremium()
        {
            // Free chests skip the affordability check. Otherwise, when the bank cannot cover
            // CurrentCost, the shop popup opens and the slot is left unchanged.
            if (!slot.State.ChestDefinition.Free && !Bank.Instance.canAffordPremium(slot.CurrentCost))
            {
                PopupShop.Popup();
                return;
            }
            
            states.ForEach(s => s.Disable());
            Unlock();
            chestManager.OpenWithPremium(slot);
        }

        /// <summary>
        /// Prevent closing for animations
        /// </summary>
        private void Unlock()
        {
            slot.OnStateChange.Event -= UpdateChest;
            closeBlock = true;
        }

        public override void Close()
        {
            // Set by Unlock and cleared by ShowChest.
            if (!closeBlock)
            {
                base.Close();
            }
        }
    }
}
