/*
 * Bundles one serialized data asset per manager and exposes each one through the interface that
 * IManagerDataList declares for it. Manager code can therefore read its configuration without
 * knowing the concrete asset types. Unity serialization assigns the fields, and each property
 * returns its field as it is. An asset left unassigned in the inspector therefore comes back as
 * null and not as a default value.
 */
using Assets.Scripts.Abilities;
using Assets.Scripts.Abilities.Definitions;
using Assets.Scripts.Balance;
using Assets.Scripts.Chests;
using Assets.Scripts.Heros;
using Assets.Scripts.Items;
using Assets.Scripts.Quests;
using Assets.Scripts.Quests.Daily;
using Assets.Scripts.Rewards;
using Assets.Scripts.Sets;
using Assets.Scripts.Tutorials;
using Dorlezo.Balance;
using Dorlezo.Chests;
using Dorlezo.Heros;
using Dorlezo.Items;
using static Dorlezo.Managers.LevelManager;
using Dorlezo.Management;
using Dorlezo.Player;
using Dorlezo.PlayerAbilities;
using Dorlezo.Quests;
using Dorlezo.Quests.Daily;
using Dorlezo.Rewards;
using Dorlezo.Tutorials;
using System;
using UnityEngine;

namespace Assets.Scripts.Management
{
    [Serializable]
    public class ManagerDataList : Dorlezo.Managers.IManagerDataList
    {
        [SerializeField]
        private ManagerData defaultData;

        [SerializeField]
        private RegistryData registry;

        [SerializeField]
        private QuestManagerData quests;

        [SerializeField]
        private AbilityManagerData abilities;

        [SerializeField]
        private HeroManagerData heros;

        [SerializeField]
        private DailyQuestData dailyQuests;

        [SerializeField]
        private TutorialTrackerData tutorialTracker;

        [SerializeField]
        private ItemManagerData items;

        [SerializeField]
        private RewardManagerData rewards;

        [SerializeField]
        private LevelManagerData level;

        [SerializeField]
        private CloneManagerData clone;

        [SerializeField]
        private ChestManagerData chest;

        [SerializeField]
        private IdleGoldData idleGold;
       
        /// <summary>
        /// ManagerData implements IManagerData, so Default carries the Update flag and
        /// UpdateInterval defined in that class.
        /// </summary>
        public IManagerData Default { get { return defaultData; } }

        public IRegistryData Registry { get { return registry; } }

        public IQuestManagerData Quests { get { return quests; } }

        public IAbilityManagerData Abilities { get { return abilities; } }

        public IHeroManagerData Heros { get { return heros; } }

        public IDailyQuestData DailyQuests { get { return dailyQuests; } }

        public ITutorialTrackerData TutorialTracker { get { return tutorialTracker; } }

        public IItemManagerData Items { get { return items; } }

        public IRewardManagerData Rewards { get { return rewards; } }

        public ILevelManagerData Level { get { return level; } }

        public ICloneManagerData Clone { get { return clone; } }

        public IChestManagerData Chest { get { return chest; } }

        /// <summary>
        /// The return type is written out as Dorlezo.IIdleGoldData because no using directive above
        /// imports the Dorlezo namespace itself.
        /// </summary>
        public Dorlezo.IIdleGoldData IdleGold { get { return idleGold; } }
    }
}
