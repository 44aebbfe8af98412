using System;
using System.Linq;
using Assets.Scripts.Management;
using Assets.Scripts.Utilities.Properties;
using Dorlezo.Quests;
using UnityEngine;

namespace Assets.Scripts.Quests
{
    /// <summary>
    /// Quest settings: the times of day at which quest points refill, which must be given sorted
    /// ascending and at least one.
    /// </summary>
    public class QuestManagerData : ManagerData, IQuestManagerData
    {
        [SerializeField]
        private UnityTimeSpan[] dailyPointResetTimes;

        public TimeSpan[] DailyPointResetTimes
        {
            get { return dailyPointResetTimes.Select(t => t.ToTimeSpan()).ToArray(); }
        }
    }
}
