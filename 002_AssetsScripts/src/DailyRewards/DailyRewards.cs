/*
 * Runs the daily reward popup. After the game starts it loads the reward definitions into the
 * DailyRewardsManager, wires the check-in button and schedules a delayed readiness check that
 * queues this popup in the Lightbox. The first opening builds one slot per reward. Every manager
 * state change, each opening and the first time-server connection refresh the slot order, today's
 * reward and the check-in button. While the popup is open, a coroutine updates the countdown to
 * the next check-in, and closing stops it.
 */
using Dorlezo.DailyRewards;
using Dorlezo.Management;
using Dorlezo.Rewards;
using Dorlezo.Timing;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Lightbox;
using Assets.Scripts.Rewards;
using Assets.Scripts.UI;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Extensions;

namespace Assets.Scripts.DailyRewards
{
    public class DailyRewards : LightboxObject
    {
        [SerializeField]
        private float popupDelay;
        [SerializeField]
        private CanvasGroup connectedDisplay;
        [SerializeField, Header("Rewards")]
        private DailyRewardDefinition[] rewardDefinitions;
        [SerializeField]
        private GameObject rewardSlotPrefab;
        [Header("Display")]
        [SerializeField]
        private Text resetTimer;
        [SerializeField]
        private RectTransform slotParent;
        [SerializeField]
        private SnapScroller scroller;
        [SerializeField]
        private Button checkInButton;
        [SerializeField, Header("Today Display")]
        private Image todayIcon;
        [SerializeField]
        private Text todayName;
        [SerializeField]
        private UnityEngine.Events.UnityEvent onCollect;

        /// <summary>
        /// Fetched in GameStart, so each member that uses it relies on the game having started
        /// first.
        /// </summary>
        private DailyRewardsManager manager;
        /// <summary>
        /// Filled once in firstOpening with one entry per reward in manager.Rewards. UpdateState
        /// indexes it directly, so it must hold every reward the manager lists.
        /// </summary>
        private Dictionary<DailyReward, DailyRewardSlot> slots;

        /// <summary>
        /// When false, the delayed check scheduled in GameStart skips the popup. A direct call to
        /// CheckIfReady still shows it.
        /// </summary>
        public bool EnablePopup { get; set; }

        protected override void Awake()
        {
            base.Awake();
            EnablePopup = true;
            GameManager.OnGameStart += GameStart;
        }

        private void GameStart()
        {
            manager = ManagerPack.GetManager<DailyRewardsManager>();
            manager.LoadDefinitions(rewardDefinitions);
            checkInButton.onClick.AddListener(CheckIn);
            manager.OnStateChange.Event += UpdateState;
            // After popupDelay seconds the popup is offered once, and only if EnablePopup is still
            // true at that moment.
            PermaTime.SetTimer(popupDelay, TryCheckIfReady);
            Dorlezo.Timing.Time.OnFirstConnected += UpdateState;
        }

        protected override void firstOpening()
        {
            slots = new Dictionary<DailyReward, DailyRewardSlot>();
            foreach (var reward in manager.Rewards)
            {
                var slot = rewardSlotPrefab.CreateInstance<DailyRewardSlot>();
                slot.transform.SetParent(slotParent, false);
                slot.SetReward(reward);
                slots.Add(reward, slot);
            }
            UpdateState();
        }

        public void EnableRewards()
        {
            manager.EnableRewards();
        }

        private void TryCheckIfReady()
        {
            if (EnablePopup)
            {
                CheckIfReady();
            }
        }

        public void CheckIfReady()
        {
            if (manager.ReadyToPopup())
            {
                Lightbox.Lightbox.Instance.showNext(this);
            }
        }

        private void CheckIn()
        {
            manager.CheckIn();
            // The manager's check-in happens at once; closing the popup and firing onCollect
            // follow 0.5 seconds later through PermaTime.
            PermaTime.SetTimer(0.5f, () =>
            {
                Close();
                onCollect.Invoke();
            });
        }

        protected override void opening()
        {
            base.opening();
            UpdateState();
            StartCoroutine(DisplayResetTimer());
        }

        protected override void closed()
        {
            base.closed();
            StopAllCoroutines();
        }

        private void UpdateState()
        {
            // Until Loaded is true the refresh does nothing, so early state-change or connection
            // events are ignored.
            if (!Loaded)
            {
                return;
            }
            connectedDisplay.alpha = Dorlezo.Timing.Time.HasConnection ? 1 : 0;
            // Sibling order follows manager.Rewards, so slot i sits at position i. If several
            // rewards pass DaysReward(0), ShowToday leaves the last of them on screen.
            for (var i = 0; i < manager.Rewards.Length; ++i)
            {
                var reward = manager.Rewards[i];
                slots[reward].transform.SetSiblingIndex(i);
                if (reward.DaysReward(0))
                {
                    ShowToday(reward);
                }
            }
            // The button is shown only while today's check-in is still open.
            checkInButton.gameObject.SetActive(!manager.CheckedInToday);
        }

        private void ShowToday(DailyReward reward)
        {
            var def = reward.Definition.Reward as RewardDefinition;
            var rewardForDay = RewardManager.GetReward(reward.State.RewardID);
            todayName.text = rewardForDay.ReadableName;
            todayIcon.sprite = def.GetBigSprite(rewardForDay);
        }

        private IEnumerator DisplayResetTimer()
        {
            if(manager == null)
            {
                Debug.LogWarning("Manager null!");
                yield break;
            }
            // The loop ends when the object goes inactive; closed also stops it through
            // StopAllCoroutines.
            while(gameObject.activeInHierarchy)
            {
                // Only the Hours, Minutes and Seconds parts are printed, so whole days are
                // dropped: a span of 1 day 2 h 3 min 4 s shows as 02:03:04.
                var span = manager.NextCheckInTime - Dorlezo.Timing.Time.ServerNow;
                resetTimer.text = "NEXT REWARD IN " + string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
                yield return new WaitForSeconds(0.5f);
            }
        }
    }
}
