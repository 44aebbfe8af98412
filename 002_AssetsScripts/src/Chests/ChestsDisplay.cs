/*
 * Builds the list of chest slot displays and reacts to chest events. On its first call, Show
 * creates one ChestSlotDisplay per ChestManager slot and wires each one to SlotUsed, which opens
 * the unlock panel. Chest pickups, failures and timer completions toggle a "new" icon. When
 * advanceLevels is set, pickups and failures also move on to the next level after a delay. When a
 * chest opens, its slot display is moved to the end of its sibling order and the card occluder is
 * refreshed.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Sets;
using Assets.Scripts.Tutorials;
using Assets.Scripts.UI;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Extensions;
using Dorlezo.Chests;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.Util.Extensions;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Chests
{
    /// <summary>
    /// Simple display for chest slots
    /// </summary>
    public class ChestsDisplay : MonoBehaviour
    {
        [SerializeField]
        private GameObject slotPrefab;

        [SerializeField]
        private bool advanceLevels;

        [SerializeField]
        private float nextLevelDelay;

        [SerializeField]
        private LevelSetSelector levelSetSelector;

        [SerializeField]
        private ChestUnlockDisplay unlockDisplay;

        [SerializeField]
        private GameObject newIcon;

        [SerializeField]
        private CardOccluder occluder;

        [SerializeField]
        private UnityEvent onChestPickup;

        [SerializeField]
        private UnityEvent onChestSelect;

        [SerializeField]
        private Pointer pointer;

        [SerializeField]
        private UnityEvent onLoad;

        /// <summary>
        /// Also serves as the initialization marker: Show returns at once if it is already set.
        /// </summary>
        private ChestManager chestManager;

        private List<ChestSlotDisplay> displays;

        private void Awake()
        {
            ChestManager.OnChestFailed.Event += ChestFailed;
            ChestManager.OnChestOpened.Event += ChestOpened;
            ChestManager.OnChestPickup.StrippedEvent += PickedUp;
            ChestManager.OnChestTimerFinish.Event += TimerFinished;
            
            GameManager.OnGameStart += GameStart;
        }

        private void TimerFinished()
        {
            newIcon.SetActive(true);
        }

        /// <summary>
        /// Update new icon for when the game starts if there's any unclaimed chests
        /// </summary>
        private void GameStart()
        {
            // Stops at the first slot waiting to start or to be opened; the icon is only ever
            // shown here, never hidden.
            foreach (var slot in ManagerPack.GetManager<ChestManager>().Slots)
            {
                switch (slot.State.Status)
                {
                    case SlotStatus.PendingStart:
                    case SlotStatus.PendingOpen:
                        newIcon.SetActive(true);
                        return;
                }
            }
        }

        public void Show()
        {
            if (chestManager != null)
            {
                return;
            }
            
            chestManager = ManagerPack.GetManager<ChestManager>();
            displays = new List<ChestSlotDisplay>();

            foreach (var slot in chestManager.Slots)
            {
                // Displays are added in the order of chestManager.Slots, so PointAtChest's index
                // is a slot index.
                var slotDisplay = slotPrefab.CreateInstance<ChestSlotDisplay>();
                slotDisplay.SetChest(slot, SlotUsed);

                slotDisplay.transform.SetParent(transform, false);
                displays.Add(slotDisplay);
            }

            onLoad.Invoke();
        }

        private void SlotUsed(ChestSlot chestSlot, Vector2 arrowPosition)
        {
            unlockDisplay.ShowChest(chestSlot, arrowPosition);
            onChestSelect.Invoke();
            // Selecting any slot clears the new icon.
            newIcon.SetActive(false);
        }

        private void PickedUp()
        {
            onChestPickup.Invoke();
            newIcon.SetActive(true);
            AdvanceLevel();
        }

        private void ChestOpened(ChestSlot slot, int reward)
        {
            var display = displays.FirstOrDefault(d => d.Slot == slot);
            // In a Unity UI hierarchy the last sibling is drawn on top, so the opening slot
            // appears over its neighbours.
            display.transform.SetAsLastSibling();
            // The occluder update is scheduled through PermaTime with zero delay, after the
            // sibling change, rather than called inline.
            PermaTime.SetTimer(0f, () => { occluder.UpdateOcclusion(); });
        }

        private void ChestFailed()
        {
            AdvanceLevel();
        }

        /// <summary>
        /// Pickups and failures both lead here; with advanceLevels off, the current level stays.
        /// </summary>
        private void AdvanceLevel()
        {
            if (!advanceLevels)
            {
                return;
            }

            levelSetSelector.TransitionAway();
            // The level set transitions away first, and the next level starts nextLevelDelay
            // seconds later.
            PermaTime.SetTimer(nextLevelDelay, NextLevel);
        }

        private void NextLevel()
        {
            var levelManager = ManagerPack.GetManager<LevelManager>();
            levelManager.StartNextLevel();
        }

        /// <summary>
        /// Point at a chest.
        /// </summary>
        public void PointAtChest(int index)
        {
            //ensure initialized
            Show();

            // index must be below the number of slots, or the list indexer throws.
            var marker = displays[index].TutorialMarker;
            pointer.Point(marker);
        }
    }
}
