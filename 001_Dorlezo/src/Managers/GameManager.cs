using System;
using System.Linq;
using Dorlezo.Achievements;
using Dorlezo.Balance;
using Dorlezo.Chests;
using Dorlezo.DailyRewards;
using Dorlezo.EventTracking;
using Dorlezo.GameMath;
using Dorlezo.Heros;
using Dorlezo.Items;
using Dorlezo.Management;
using Dorlezo.Player;
using Dorlezo.PlayerCards;
using Dorlezo.PlayerAbilities;
using Dorlezo.PlayerAbilities.Abilities.Activated;
using Dorlezo.Quests;
using Dorlezo.Quests.Daily;
using Dorlezo.Rewards;
using Dorlezo.Statistics;
using Dorlezo.Timing;
using Dorlezo.Tutorials;
using Dorlezo.Util;
using Time = Dorlezo.Timing.Time;

namespace Dorlezo.Managers
{
    /// <summary>
    /// The core game. Building it loads the registry, creates every manager with its data and
    /// saved state, starts them, runs PostLoad, and starts the current level. update ticks the
    /// managers once a frame, after Time.Update.
    /// </summary>
    public class GameManager
    {
        private const float CRIT_CHANCE = 0.05f;
        private const int CRIT_MULTIPLIER = 2;
        private const int HERO_LEVELS_PER_SHARD = 10;
        private const int TEAM_SHARDS_PER_HERO = 1;

        public static readonly DockyardEvent<PrestigeRewards> m_player_prestige = new DockyardEvent<PrestigeRewards>();

        /// <summary>
        /// Fires at the start of saveData, before the states are written.
        /// </summary>
        public static readonly DockyardEvent m_game_save = new DockyardEvent();

        public static GameManager Instance { get; private set; }

        public static System.Random Random { get; private set; }

        private readonly ManagerPack m_managers;

        public GameManager(IManagerDataList data, bool debug)
        {
            Instance = this;
            Random = new System.Random();
            IsDebug = debug;

            Registry.Load(data.Registry);
            EventTracker.Reset();

            // Every manager of the game, in the order they start. A manager's constructor and
            // Start may look up any manager added here, so all are added before any starts.
            m_managers = new ManagerPack();
            m_managers.Add(new StatisticsManager(), data.Default);
            m_managers.Add(new AlarmClock(), data.Default);
            m_managers.Add(new Bank(), data.Default);
            m_managers.Add(new HeroManager(), data.Heros);
            m_managers.Add(new TapGoldManager(), data.Default);
            m_managers.Add(new CloneManager(), data.Clone);
            PlayerManager = m_managers.Add(new PlayerManager(), data.Default);
            LevelManager = m_managers.Add(new LevelManager(), data.Level);
            m_managers.Add(new ItemManager(), data.Items);
            m_managers.Add(new AbilityManager(), data.Abilities);
            m_managers.Add(new RewardManager(), data.Rewards);
            m_managers.Add(new DungeonManager(), data.Default);
            m_managers.Add(new IdleGold(), data.IdleGold);
            m_managers.Add(new QuestManager(), data.Quests);
            m_managers.Add(new DailyQuestManager(), data.DailyQuests);
            m_managers.Add(new TutorialTracker(), data.TutorialTracker);
            m_managers.Add(new ChestManager(), data.Chest);
            m_managers.Add(new AchievementManager(), data.Default);
            m_managers.Add(new CardManager(), data.Default);
            m_managers.Add(new DailyRewardsManager(), data.Default);

            m_managers.Start();
            m_managers.PostLoad();
            Analytics.Instance.Start();
            LevelManager.startLevel(false);
        }

        internal bool IsDebug { get; private set; }

        public LevelManager LevelManager { get; private set; }

        public PlayerManager PlayerManager { get; private set; }

        public void update()
        {
            m_managers.Update(Time.DeltaTime);
            EventTracker.Update(Time.DeltaTime);
        }

        /// <summary>
        /// A tap deals the tap damage, sometimes as a crit, and drops tap gold while that is
        /// enabled; insta_kill deals the enemy's whole health.
        /// </summary>
        public void playerClicked(bool insta_kill)
        {
            if (!EnemyManager.EnemyExists)
                return;

            bool crit;
            BigInteger damage = tapDamage(out crit);
            if (insta_kill)
                damage = EnemyManager.Enemy.Health;

            ManagerPack.GetManager<TapGoldManager>().tap();
            if (Rage != null)
                Rage.Tap();
            EnemyManager.damageEnemy(damage, crit, DamageSource.PLAYER_TAP, 1f);
        }

        /// <summary>
        /// A swipe attacks only through the Rage ability.
        /// </summary>
        public void swipeRecognized(float x, float y)
        {
            if (Rage == null)
                return;
            bool crit;
            BigInteger damage = tapDamage(out crit);
            Rage.Swipe(x, y, crit, damage);
        }

        private Rage Rage { get { return ManagerPack.GetManager<AbilityManager>().GetAbility<Rage>(); } }

        private BigInteger tapDamage(out bool crit)
        {
            BigInteger damage = PlayerManager.TapDamageAttribute.CurrentLevelValue;
            crit = Random.NextDouble() < CRIT_CHANCE;
            return crit ? damage * CRIT_MULTIPLIER : damage;
        }

        /// <summary>
        /// Shards for the levels passed and the hero levels bought, and one per hero with a full
        /// team.
        /// </summary>
        public PrestigeRewards getPrestigeRewards()
        {
            IHero[] heros = ManagerPack.GetManager<HeroManager>().Heros;
            int levels = LevelManager.MaxLevel.LevelNumber - 1;
            int hero_levels = heros.Sum(h => h.Level);
            return new PrestigeRewards(hero_levels / HERO_LEVELS_PER_SHARD, levels, heros.Length * TEAM_SHARDS_PER_HERO, heros.All(h => h.IsUnlocked));
        }

        /// <summary>
        /// Pays the prestige rewards in shards and resets every manager: gold, level, heroes and
        /// tap level start over.
        /// </summary>
        public void prestige()
        {
            PrestigeRewards rewards = getPrestigeRewards();
            Analytics.Instance.PlayerPrestige(PlayerManager.PrestigeCount + 1, LevelManager.MaxLevel.LevelNumber, rewards.LevelBonus, rewards.HeroBonus, rewards.IsFullTeam);

            m_managers.Prestige();
            Bank.Instance.addAlternate(rewards.Total, "prestige", "prestige");

            PlayerManager.OnPrestige.Fire();
            m_player_prestige.Fire(rewards);
        }

        /// <summary>
        /// Saves every manager's state, after m_game_save lets IdleGold take its snapshot.
        /// </summary>
        public void saveData(DateTime serverNow)
        {
            m_game_save.Fire();
            m_managers.Save();
        }
    }
}
