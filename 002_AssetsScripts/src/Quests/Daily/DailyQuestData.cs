using Assets.Scripts.Management;
using Dorlezo.Quests;
using Dorlezo.Quests.Daily;
using UnityEngine;

namespace Assets.Scripts.Quests.Daily
{
    /// <summary>
    /// Daily quest settings: each day questsPerDay of the quests replace the group's quests of the
    /// day before.
    /// </summary>
    public class DailyQuestData : ManagerData, IDailyQuestData
    {
        [SerializeField]
        private QuestGroup group;
        [SerializeField]
        private QuestDefinition[] quests;
        [SerializeField]
        private int questsPerDay = 1;

        public IQuestGroup Group
        {
            get { return group; }
        }

        public IQuestDefinition[] Quests
        {
            get { return quests; }
        }

        public int QuestsPerDay
        {
            get { return questsPerDay; }
        }
    }
}
