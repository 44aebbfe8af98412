/*
 * Shows one chest slot and keeps it in step with that slot. SetChest binds a ChestSlot and a
 * callback, subscribes to the slot's state and cost change events, and draws once. UpdateDisplay
 * then switches between the empty and full layouts. The full layout sets the name, icon,
 * per-status objects, colours and timer text for the current status. While a slot is unlocking, a
 * coroutine rewrites the remaining time and progress fill each second, and OnEnable restarts it
 * after the object is re-enabled. Use forwards the slot and this object's position to the
 * callback.
 */
using System;
using System.Collections;
using Assets.Scripts.Effects;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Extensions;
using Dorlezo.Chests;
using Dorlezo.Management;
using Dorlezo.Timing;
using Dorlezo.Util.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Time = Dorlezo.Timing.Time;

namespace Assets.Scripts.Chests
{
    /// <summary>
    /// Display for a single chest
    /// </summary>
    public class ChestSlotDisplay : MonoBehaviour
    {
        [SerializeField]
        private Text displayName;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private Text timer;

        [SerializeField]
        private Text unlockCost;

        /// <summary>
        /// Display when we have no chest
        /// </summary>
        [SerializeField]
        private GameObject emptyDisplay;

        /// <summary>
        /// Display when we have a chest
        /// </summary>
        [SerializeField]
        private GameObject fullDisplay;

        [SerializeField]
        private RectTransform tutorialMarker;

        [SerializeField]
        private GameObject timerParent;

        [SerializeField]
        private Image progressFill;

        [SerializeField]
        private Color timerColor;

        [SerializeField]
        private Color timeCountdownColor;

        [SerializeField]
        private UIColorController[] colored;

        [SerializeField]
        private ChestStateDisplay[] states;

        /// <summary>
        /// The chest we're controlling the display of
        /// </summary>
        public ChestSlot Slot { get; private set; }

        /// <summary>
        /// Used for tutorials
        /// </summary>
        public RectTransform TutorialMarker => tutorialMarker;

        /// <summary>
        /// SlotState taken from the slot in SetChest; UpdateDisplay, ShowFull and UpdateTimer read
        /// this reference rather than Slot.State.
        /// </summary>
        private SlotState state;

        /// <summary>
        /// Callback supplied by the owning list; Use calls it without a null check, so SetChest
        /// must run before Use.
        /// </summary>
        private Action<ChestSlot, Vector2> OnUse;

        [SerializeField]
        private Color pendingStartColor;

        [SerializeField]
        private Color enqueuedColor;

        [SerializeField]
        private Color pendingOpenColor;

        /// <summary>
        /// Set the chest source
        /// </summary>
        public void SetChest(ChestSlot newSlot, Action<ChestSlot, Vector2> onUse)
        {
            Slot = newSlot;
            OnUse = onUse;

            state = Slot.State;
            Slot.OnStateChange.Event += UpdateDisplay;
            // Called once directly so the display is correct before any state event fires;
            // UpdateCost below is called for the same reason.
            UpdateDisplay();

            Slot.OnCostChange.Event += UpdateCost;
            UpdateCost();
        }

        private void OnEnable()
        {
            // Unity stops a MonoBehaviour's coroutines when its GameObject is deactivated, so the
            // countdown is restarted here for an unlocking slot. Slot is still null until SetChest
            // has run.
            if (Slot != null && Slot.State.Status == SlotStatus.Unlocking)
            {
                StartCoroutine(UpdateTimer());
            }
        }

        /// <summary>
        /// Choose this chest
        /// </summary>
        public void Use()
        {
            // ChestsDisplay passes this world position on to ChestUnlockDisplay.ShowChest as the
            // position of its arrow.
            OnUse(Slot, (Vector2) transform.position);
        }

        /// <summary>
        /// Update which display is showing
        /// </summary>
        private void UpdateDisplay()
        {
            if (state.Empty)
            {
                ShowEmpty();
            }
            else
            {
                ShowFull();
            }
        }

        /// <summary>
        /// Update the full display
        /// </summary>
        private void ShowFull()
        {
            emptyDisplay.SetActive(false);
            fullDisplay.SetActive(true);

            var definition = (ChestDefinition) state.ChestDefinition;
            displayName.text = definition.DisplayName;
            icon.sprite = definition.Icon;

            // Shows each per-status object whose status matches; because onlyTrue is false,
            // non-matching ones are hidden.
            states.ForEach(s => s.Apply(state.Status, false));
            
            // The countdown area is hidden only for PendingOpen, which has no remaining time to
            // show.
            timerParent.SetActive(state.Status != SlotStatus.PendingOpen);
            
            switch (state.Status)
            {
                case SlotStatus.PendingStart:
                    progressFill.color = timerColor;
                    
                    timer.text = definition.UnlockTime.ToReadable();
                    colored.ForEach(c => c.SetColor(pendingStartColor));
                    break;
                case SlotStatus.Unlocking:
                    progressFill.color = timeCountdownColor;
                    
                    // Stopping first keeps repeated Unlocking state changes from leaving several
                    // timer coroutines running at once.
                    StopAllCoroutines();
                    StartCoroutine(UpdateTimer());
                    
                    colored.ForEach(c => c.SetColor(pendingStartColor));
                    break;
                case SlotStatus.Enqueued:
                    progressFill.color = timerColor;
                    timer.text = definition.UnlockTime.ToReadable();
                    colored.ForEach(c => c.SetColor(enqueuedColor));
                    break;
                case SlotStatus.PendingOpen:
                    timer.text = string.Empty;
                    colored.ForEach(c => c.SetColor(pendingOpenColor));
                    break;
                default:
                    // Any status not listed above throws, including the case where the slot holds
                    // no chest.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Update unlock cost
        /// </summary>
        private void UpdateCost()
        {
            // Cost text is written only while the slot holds a chest; for an empty slot the
            // previous text stays.
            if (Slot.State.Full)
            {
                unlockCost.text = Slot.CurrentCostText;
            }
        }

        /// <summary>
        /// Update the empty display
        /// </summary>
        private void ShowEmpty()
        {
            emptyDisplay.SetActive(true);
            fullDisplay.SetActive(false);
        }

        /// <summary>
        /// Update timer text
        /// </summary>
        private IEnumerator UpdateTimer()
        {
            // The do-while writes the text and fill at least once, even if the status has already
            // left Unlocking when the coroutine starts.
            do
            {
                var remaining = state.UnlockTime - Time.ServerNow;
                timer.text = remaining.ToReadable();
                // Fill is the fraction of the chest's total unlock time still remaining. For
                // example, 900 s left of a 3600 s unlock gives 0.25, falling toward 0 as the
                // unlock ends.
                progressFill.fillAmount = (float) (remaining.TotalSeconds / Slot.State.ChestDefinition.UnlockTime.TotalSeconds);
                // The status is checked only after this wait, so the display can lag a state
                // change by up to about a second.
                yield return new WaitForSeconds(1f);
            } while (state.Status == SlotStatus.Unlocking);
        }
    }
}
