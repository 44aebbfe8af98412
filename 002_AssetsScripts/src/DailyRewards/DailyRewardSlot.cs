/*
 * Shows one day of the daily reward calendar. SetReward binds a DailyReward and redraws whenever
 * its state changes or Time.OnFirstConnected fires. Each redraw looks up the day's reward by its
 * stored ID and fills in the name, big sprite, day label, day number, collected mark and
 * background colour.
 */
using Assets.Scripts.Rewards;
using Dorlezo.DailyRewards;
using Dorlezo.Rewards;
using Dorlezo.Timing;
using UnityEngine;
using UnityEngine.UI;
using Time = Dorlezo.Timing.Time;

namespace Assets.Scripts.DailyRewards
{
    /// <summary>
    /// Display of a daily reward for a day
    /// </summary>
    public class DailyRewardSlot : MonoBehaviour
    {
        [SerializeField]
        private Color todayColor;

        [SerializeField]
        private Color normalColor;

        [SerializeField, Header("Display")]
        private Text rewardDay;
        
        [SerializeField]
        private Text rewardNumber;

        [SerializeField]
        private Text rewardValue;
        
        [SerializeField]
        private Image rewardImage;
        
        [SerializeField]
        private GameObject doneMark;

        [SerializeField]
        private Image background;

        private DailyReward reward;

        /// <summary>
        /// Update display for reward
        /// </summary>
        public void SetReward(DailyReward reward)
        {
            this.reward = reward;
            reward.OnStateChange.Event += UpdateState;
            UpdateState();

            Time.OnFirstConnected += UpdateState;
        }

        /// <summary>
        /// Update display
        /// </summary>
        private void UpdateState()
        {
            var rewardDefinition = (RewardDefinition) reward.Definition.Reward;
            // The reward is looked up by the state's RewardID and passed to the definition's
            // GetBigSprite, so the name and sprite describe that day's specific reward.
            var rewardForDay = RewardManager.GetReward(reward.State.RewardID);
            
            rewardValue.text = rewardForDay.ReadableName;
            rewardImage.sprite = rewardDefinition.GetBigSprite(rewardForDay);

            rewardDay.text = GetDayName();

            doneMark.SetActive(reward.State.Collected);
            // For example, a DayNumber of 3 shows "Day 3".
            rewardNumber.text = "Day " + reward.State.DayNumber;
            // Uses the same DaysReward(0) check as the "Today" label, so the highlighted
            // background and "Today" text always appear together.
            background.color = reward.DaysReward(0) ? todayColor : normalColor;
            // The GameObject is renamed to the day label, so only today's and tomorrow's slots get
            // non-empty names.
            name = rewardDay.text;
        }

        /// <summary>
        /// DaysReward(0) gives "Today" and DaysReward(1) gives "Tomorrow"; any other day gets an
        /// empty label.
        /// </summary>
        private string GetDayName()
        {
            if (reward.DaysReward(0))
            {
                return "Today";
            }

            if (reward.DaysReward(1))
            {
                return "Tomorrow";
            }

            return string.Empty;
        }
    }
}
