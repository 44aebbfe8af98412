/*
 * Schedules local notifications about the chest in the first slot whenever push notifications are
 * saved, and cancels them when the app regains focus. At game start it captures the ChestManager.
 * On each save, a locked chest gets an unlock notice timed to its remaining unlock time, and an
 * unlocked chest gets a reminder after forgotDelay. The chest's display name is formatted into
 * each message, and other slot statuses schedule nothing.
 */
using Assets.Scripts.Push;
using Dorlezo.Chests;
using Dorlezo.Timing;
using Dorlezo.Management;
using UnityEngine;

namespace Assets.Scripts.Chests
{
    public class ChestPushNotifications : MonoBehaviour
    {
        /// <summary>
        /// These IDs are used both to schedule and to cancel each kind of notification.
        /// </summary>
        [SerializeField]
        private int unlockID;

        [SerializeField]
        private string unlockTitle;

        [SerializeField]
        private string unlockMessage;

        [SerializeField]
        private int forgotID;

        [SerializeField]
        private string forgotTitle;

        [SerializeField]
        private string forgotMessage;

        /// <summary>
        /// Delay for the reminder about an unlocked chest. It goes to the same scheduler argument
        /// that receives seconds for the unlock notice.
        /// </summary>
        [SerializeField]
        private int forgotDelay;

        private ChestManager manager;

        private void Awake()
        {
            GameManager.OnGameStart += GameStart;
            PushNotifications.OnNotificationsSave += SaveNotification;
        }

        private void OnDestroy()
        {
            GameManager.OnGameStart -= GameStart;
            PushNotifications.OnNotificationsSave -= SaveNotification;
        }

        private void OnApplicationFocus(bool focusState)
        {
            // Regaining focus cancels both kinds, so notices scheduled on leaving do not stay
            // pending once the player is back.
            if(focusState)
            {
                UTNotifications.Manager.Instance.CancelNotification(forgotID);
                UTNotifications.Manager.Instance.CancelNotification(unlockID);
            }
        }

        private void SaveNotification()
        {
            // Without a server connection the remaining time cannot be computed, and before game
            // start there is no manager, so nothing is scheduled.
            if (!Dorlezo.Timing.Time.HasConnection || manager == null)
            {
                return;
            }

            var countdownSlot = manager.Slots[0]; // The first slot is the countdown slot

            if (countdownSlot == null)
            {
                return;
            }

            switch (countdownSlot.State.Status)
            {
                case SlotStatus.LOCKED:
                {
                    NotifyAfterUnlock(countdownSlot);
                }
                break;
                case SlotStatus.UNLOCKED:
                {
                    NotifyForgot(countdownSlot);
                }
                break;
            }
        }

        private void NotifyForgot(ChestSlot countdownSlot)
        {
            // The display name fills the {0} placeholder of the message template.
            var message = string.Format(forgotMessage, countdownSlot.State.ChestDefinition.DisplayName);
            UTNotifications.Manager.Instance.ScheduleNotification(forgotDelay, forgotTitle, message, forgotID, null, "dorlezo_main");
        }

        private void NotifyAfterUnlock(ChestSlot countdownSlot)
        {
            // Remaining time is measured against server time. The cast to int drops the fraction,
            // so 150.7 s becomes 150.
            var timeLeft = (countdownSlot.State.UnlockTime - Dorlezo.Timing.Time.ServerNow);
            var seconds = (int) timeLeft.TotalSeconds;

            var message = string.Format(unlockMessage, countdownSlot.State.ChestDefinition.DisplayName);
            UTNotifications.Manager.Instance.ScheduleNotification(seconds, unlockTitle, message, unlockID, null, "dorlezo_main");
        }

        private void GameStart()
        {
            manager = ManagerPack.GetManager<ChestManager>();
        }
    }
}
