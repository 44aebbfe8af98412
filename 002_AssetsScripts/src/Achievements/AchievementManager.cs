/*
 * Lightbox panel listing achievements: on game start it fetches the shared achievement manager,
 * starts each definition's states, loads it and listens for its status changes; on first opening
 * it builds one display row per definition wired to collection. Every status change refreshes the
 * collectable-count markers and the completion bar.
 */
using System.Linq;
using Assets.Scripts.Audio;
using Assets.Scripts.Lightbox;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Extensions;
using Dorlezo.Achievements;
using Dorlezo.Management;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Achievements
{
	public class AchievementManager : LightboxObject
	{
		[SerializeField] Text completionCount;
		[SerializeField] Image completionBar;
		[SerializeField] Text[] achievementCounter;
		[SerializeField] AchievementDefinition[] achievements;
		[SerializeField] GameObject displayPrefab;
		[SerializeField] Transform displayParent;

		Dorlezo.Achievements.AchievementManager manager;

        protected override void Awake()
        {
            base.Awake();
            GameManager.OnGameStart += GameStart;
        }

        /// <summary>
        /// Must run before firstOpening or any status event, since it sets the manager both of them
        /// rely on.
        /// </summary>
        void GameStart()
	    {
	        manager = ManagerPack.GetManager<Dorlezo.Achievements.AchievementManager>();
            StatusChanged();
            foreach (var definition in achievements)
            {
                definition.StartStates();
                var achievement = manager.LoadDefinition(definition);
                achievement.OnStatusChanged.Event += StatusChanged;
            }
	    }

	    protected override void firstOpening()
		{
			foreach (var definition in achievements)
			{
				var achievement = manager.LoadDefinition(definition);
				var display = displayPrefab.CreateInstance<AchievementDisplay>();
				display.SetAchievement(achievement);
				display.transform.SetParent(displayParent, false);
				// achievement is declared inside the loop body, so each button's closure collects
				// its own achievement.
				display.Button.onClick.AddListener(() => Collect(achievement));
			}
			StatusChanged();
		}

		void StatusChanged()
		{
			// Markers are hidden with empty text when nothing is collectable, otherwise shown with
			// the count.
			var count = manager.CollectableCount;
			if(count == 0)
			{
				setMarkers(false, string.Empty);
			}
			else
			{
				setMarkers(true, count.ToString());
			}
			UpdateCompletionBar();
		}

		void UpdateCompletionBar()
		{
			var completedCount = manager.Achievements.Count(a => a.Status == AchievementStatus.Complete);
			var totalCount = manager.Achievements.Count();

			completionCount.text = "Completed " + completedCount + "/" + totalCount;
			// E.g. 3 complete of 12 shows "Completed 3/12" and fills the bar to 0.25.
			completionBar.fillAmount = (float)completedCount / (float)totalCount;
		}
		void setMarkers(bool active, string value)
		{
			foreach (var marker in achievementCounter)
			{
				marker.text = value;
				// Visibility is toggled on each counter Text's parent object, not on the Text
				// itself.
				marker.transform.parent.gameObject.SetActive(active);
			}
		}

		void Collect(Achievement achievement)
		{
			manager.CollectAchievement(achievement);
		}
	}
}
