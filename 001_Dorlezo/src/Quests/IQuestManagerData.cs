using System;
using Dorlezo.Management;

namespace Dorlezo.Quests
{
    public interface IQuestManagerData : IManagerData
    {
        /// <summary>
        /// Times of day at which the quest points refill, sorted ascending.
        /// </summary>
        TimeSpan[] DailyPointResetTimes { get; }
    }
}
