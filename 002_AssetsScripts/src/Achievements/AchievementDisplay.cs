/*
 * UI row for one achievement: SetAchievement fills the name and icon and listens for status
 * changes, and UpdateState then sets the background colour and visible view for the status, the
 * goal, reward and progress of the current state, and one star per state. Updates are skipped
 * while the object is inactive, and OnEnable catches up once it is shown again.
 */
using System;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Extensions;
using Dorlezo.Achievements;
using Dorlezo.GameMath;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Achievements
{
	public class AchievementDisplay : MonoBehaviour
	{
		[SerializeField] Button collectButton;
        [Header("Status Colours")]
	    [SerializeField] Color progressing;
        [SerializeField] Color available;
        [SerializeField] Color completed;
        [Header("Stars")]
	    [SerializeField] Sprite fullStar;
	    [SerializeField] Sprite emptyStar;
        [Header("Displays")]
        [SerializeField] Image icon;
        [SerializeField] Text name;
        [SerializeField] Text goal;
        [SerializeField] Text reward;
        [SerializeField] Text progressValue;
        [SerializeField] Image progressBar;
        [SerializeField] Image[] completionStars;
        [SerializeField] Image background;
        [SerializeField] GameObject progressView;
        [SerializeField] GameObject waitingView;
        [SerializeField] GameObject completeView;

	    Achievement achievement;

	    public Button Button { get { return collectButton; } }

		/// <summary>
		/// The achievement's definition must be an AchievementDefinition or the cast throws; each
		/// call adds another UpdateState subscription without removing earlier ones.
		/// </summary>
		public void SetAchievement(Achievement newAchievement)
		{
			var definition = (AchievementDefinition)newAchievement.Definition;
			achievement = newAchievement;
			name.text = achievement.Name;
			icon.sprite = definition.Icon;
			achievement.OnStatusChanged.Event += UpdateState;
			UpdateState();
		}

        void OnEnable()
        {
            // If we're already set up, update our data state
            if(achievement != null)
            {
                UpdateState();
            }
        }

        void UpdateState()
		{
		    // ignore the event if we're disabled
            if (!gameObject.activeInHierarchy) { return; }

			switch (achievement.Status)
			{
				case AchievementStatus.Progressing:
					background.color = progressing;
					ShowView(progressView);
					break;
				case AchievementStatus.Waiting:
					background.color = available;
					ShowView(waitingView);
					break;
				case AchievementStatus.Complete:
					background.color = completed;
					ShowView(completeView);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			// A complete achievement has no current goal, so only the goal text is cleared and
			// reward, progress text and bar keep their last values.
			if(achievement.Status != AchievementStatus.Complete)
			{
				var state = achievement.CurrentState;
				goal.text = state.GoalText.ToUpper();
				reward.text = state.Reward.ToString();
				progressValue.text = state.ProgressText;
				progressBar.fillAmount = state.Progress;
			}
			else
			{
				goal.text = string.Empty;
			}

			// Star i is full when StateNumber exceeds i; e.g. StateNumber 2 with three states
			// fills stars 0 and 1 and leaves star 2 empty. completionStars needs at least as many
			// images as there are states.
			for (var i = 0; i < achievement.Definition.States.Length; i++)
			{
				var earned = achievement.StateNumber > i;
				completionStars[i].sprite = earned ? fullStar : emptyStar;
			}
		}

        /// <summary>
        /// Hides all three views before showing the chosen one, so only that view is left active.
        /// </summary>
        void ShowView(GameObject view)
        {
            progressView.gameObject.SetActive(false);
            waitingView.gameObject.SetActive(false);
            completeView.gameObject.SetActive(false);
            view.SetActive(true);
        }
	}
}
