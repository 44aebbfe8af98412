using System;
using System.Linq;
using Assets.Scripts.Management;
using Assets.Scripts.Utilities.Properties;
using Dorlezo.Quests;
using UnityEngine;

namespace Assets.Scripts.Quests
{
    /// <summary>
    /// Inspector-set times of day at which the quest points refill, non-empty and sorted ascending,
    /// held in wrappers because Unity does not serialize TimeSpan.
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
