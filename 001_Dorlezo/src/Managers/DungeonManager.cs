using System;
using Dorlezo.Levels.Dungeons;
using Dorlezo.Management;
using Dorlezo.Rewards;
using Dorlezo.Util;
using Time = Dorlezo.Timing.Time;

namespace Dorlezo.Managers
{
    /// <summary>
    /// Offers one dungeon a day from the dungeons it is given, until the server day ends or it is
    /// completed; LevelManager.enterDungeon plays it, and completing it pays its rewards.
    /// </summary>
    public class DungeonManager : Manager<DungeonManagerState, IManagerData>
    {
        public static readonly DockyardEvent<IDungeonData> m_dungeon_available = new DockyardEvent<IDungeonData>();
        public static readonly DockyardEvent m_dungeon_completed = new DockyardEvent();
        public static readonly DockyardEvent m_left_dungeon = new DockyardEvent();

        private IDungeonData[] m_dungeons;

        public bool HasDungeon { get { return m_dungeons != null && m_dungeons.Length > 0; } }

        public bool DungeonAvailable { get { return HasDungeon && State.CompletedDay != Time.ServerNow.Date; } }

        public TimeSpan TimeRemaining { get { return Time.ServerNow.Date.AddDays(1) - Time.ServerNow; } }

        /// <summary>
        /// Today's dungeon, or null with none.
        /// </summary>
        internal IDungeonData Dungeon
        {
            get { return HasDungeon ? m_dungeons[Time.ServerNow.DayOfYear % m_dungeons.Length] : null; }
        }

        public void setData(IDungeonData[] dungeons)
        {
            m_dungeons = dungeons;
            if (DungeonAvailable)
                m_dungeon_available.Fire(Dungeon);
        }

        /// <summary>
        /// Collects each of today's dungeon rewards and closes the dungeon until the next day.
        /// </summary>
        internal void completeDungeon()
        {
            IDungeonData dungeon = Dungeon;
            State.CompletedDay = Time.ServerNow.Date;
            foreach (IRewardDefinition reward in dungeon.Rewards)
                RewardManager.CollectReward(RewardManager.RegisterReward(reward, new RewardData(1f)), "dungeon");
            m_dungeon_completed.Fire();
        }

        internal override string Key { get { return "Dungeons"; } }
    }

    public class DungeonManagerState : ManagerState
    {
        public DateTime CompletedDay { get; set; }

        internal override void InitialSetup() { }
    }
}
