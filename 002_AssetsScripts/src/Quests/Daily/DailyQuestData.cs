using Assets.Scripts.Management;
using Dorlezo.Quests;
using Dorlezo.Quests.Daily;
using UnityEngine;

namespace Assets.Scripts.Quests.Daily
{
    /// <summary>
    /// The daily quests: each day questsPerDay of the quests, drawn at random, replace those of
    /// the group from the day before.
    /// </summary>
    public class DailyQuestData : ManagerData, IDailyQuestData
    {
        [SerializeField]
        private QuestGroup group;

        [SerializeField]
        private QuestDefinition[] quests;

        [SerializeField]
        private int questsPerDay;

        public IQuestGroup Group { get { return group; } }

        public IQuestDefinition[] Quests { get { return quests; } }

        public int QuestsPerDay { get { return questsPerDay; } }
    }
}
