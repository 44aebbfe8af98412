/*
 * Achievement step met once a tracked statistic reaches a configured count; reads and listener
 * registration all go through the static StatisticsManager keyed by the chosen statistic, so no
 * Start setup is needed.
 */
using System;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Properties;
using Dorlezo.Achievements;
using Dorlezo.GameMath;
using Dorlezo.Statistics;
using UnityEngine;

namespace Assets.Scripts.Achievements.States
{
	[CreateAssetMenu(menuName = "Data/Achievement States/Statistic")]
	public class StatisticAchievement : AchievementState
	{
		[SerializeField] string goalFormat;
		[SerializeField] UnityBigInteger count;
		[SerializeField] Statistic statistic;

        public override event Action OnProgress {
			add { StatisticsManager.RegisterListener(statistic, value); }
			remove { StatisticsManager.RemoveListener(statistic, value); }
		}

        public override float Progress
        {
            // Divides the statistic's underlying value by the count's, then converts the quotient
            // to float.
            get { return (float)(StatisticsManager.GetStatistic(statistic).Value / count.Value.Value); }
        }

        public override string ProgressText
        {
			get { return StatisticsManager.GetStatistic(statistic).ToReadable() + "/" + count.Value.ToReadable(); }
		}

        public override bool Evaluate()
        {
            return StatisticsManager.GetStatistic(statistic) >= count.Value;
        }
		public override string GoalText
		{
			// Only placeholder {0} is filled, with the readable count; a format using any higher
			// index makes string.Format throw a FormatException.
			get { return string.Format(goalFormat, count.Value.ToReadable()); }
		}
	}
}
