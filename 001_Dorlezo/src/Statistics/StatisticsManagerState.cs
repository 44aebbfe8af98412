/*
 * Saved statistics: StatisticEntry values keyed by statistic name, created empty on first setup
 * and filled as StatisticsManager.GetEntry meets new statistics.
 */
using Dorlezo.Management;
using Dorlezo.Quests;
using Dorlezo.Util;
using Dorlezo.Util.LitJson;
using System.Collections.Generic;

namespace Dorlezo.Statistics
{
    public class StatisticsManagerState : ManagerState
    {
        [SerializeField]
        internal Dictionary<string, StatisticEntry> Statistics { get; private set; }

        internal override void InitialSetup()
        {
            Statistics = new Dictionary<string, StatisticEntry>();
        }
    }
}
