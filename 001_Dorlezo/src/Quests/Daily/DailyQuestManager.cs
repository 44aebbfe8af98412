using System;
using System.Linq;
using Dorlezo.Management;
using Time = Dorlezo.Timing.Time;

namespace Dorlezo.Quests.Daily
{
    /// <summary>
    /// Hands the day's quests to the QuestManager once per server day, removing the daily quests of
    /// the day before.
    /// </summary>
    public class DailyQuestManager : Manager<DailyQuestManagerState, IDailyQuestData>
    {
        private static readonly Random random = new Random();

        internal override void PostLoad()
        {
            Update();
        }

        internal override void Update()
        {
            if (State.LastHandout.Date == Time.ServerNow.Date)
                return;
            State.LastHandout = Time.ServerNow;

            var quests = ManagerPack.GetManager<QuestManager>();
            quests.RemoveQuests(Data.Group);
            foreach (var definition in Data.Quests.OrderBy(q => random.Next()).Take(Data.QuestsPerDay))
                quests.AddQuest(definition);
        }

        internal override string Key { get { return "daily-quests"; } }
    }

    public class DailyQuestManagerState : ManagerState
    {
        public DateTime LastHandout { get; set; }

        internal override void InitialSetup()
        {
            LastHandout = DateTime.MinValue;
        }
    }
}
