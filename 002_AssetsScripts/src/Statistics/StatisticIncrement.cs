/*
 * Adds increment, 1 unless set otherwise, to the chosen statistic each time Increment is called.
 */
using Dorlezo.Statistics;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Statistics
{
    public class StatisticIncrement : MonoBehaviour
    {
        public Dorlezo.Statistics.Statistic statistic;
        public int increment = 1;

        public void Increment()
        {
            StatisticsManager.AddToStatistic(this.statistic, increment);
        }
    }
}
