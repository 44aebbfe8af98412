/*
 * Static access to a singleton's statistic counters, stored under statistic.ToString(). GetEntry
 * creates a zero entry on first use, so every call works for a statistic never touched before.
 * AddToStatistic adds and fires the entry's event, and both RegisterListener forms subscribe and
 * then invoke the listener once straight away.
 */
using Dorlezo.GameMath;
using Dorlezo.Management;
using System;

namespace Dorlezo.Statistics
{
    public class StatisticsManager : ManagerSingleton<StatisticsManagerState, StatisticsManager>
    {
        public StatisticsManager() { }
        public static void AddToStatistic(Statistic statistic, BigInteger addend)
        {
            var entry = GetEntry(statistic);
            // Fires after the addition, so listeners receive the new total.
            entry.Value += addend;
            entry.Fire();
        }
        
        public static void RegisterListener(Statistic statistic, Action<BigInteger> action)
        {
            var entry = GetEntry(statistic);
            entry.OnChange.Event += action;
            // Called once immediately so the listener sees the current value without waiting for a
            // change.
            action.Invoke(GetStatistic(statistic));
        }
        public static void RegisterListener(Statistic statistic, Action action)
        {
            var entry = GetEntry(statistic);
            entry.OnChange.StrippedEvent += action;
            action.Invoke();
        }
        /// <summary>
        /// Only listeners added through the Action overload can be removed here.
        /// </summary>
        public static void RemoveListener(Statistic statistic, Action action)
        {
            var entry = GetEntry(statistic);
            entry.OnChange.StrippedEvent -= action;
        }

        public static BigInteger GetStatistic(Statistic statistic)
        {
            var entry = GetEntry(statistic);
            return entry.Value;
        }

        private static StatisticEntry GetEntry(Statistic statistic)
        {
            StatisticEntry entry;
            var entries = Instance.State.Statistics;
            // A missing entry is created at zero and stored, so reading a statistic also adds it
            // to the saved dictionary.
            if (entries.TryGetValue(statistic.ToString(), out entry))
            {
                return entry;
            }
            else
            {
                entry = new StatisticEntry();
                entries.Add(statistic.ToString(), entry);
                return entry;
            }
        }
        internal override string Key { get { return "Statistics"; } }
    }
}
