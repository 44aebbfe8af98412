using System;
using Dorlezo.Enemies;
using Dorlezo.Levels;
using Dorlezo.Management;
using Dorlezo.Util;
using Dorlezo.Util.LitJson;
using Time = Dorlezo.Timing.Time;

namespace Dorlezo.Managers
{
    /// <summary>
    /// Plays the levels: spawns each stage's enemy through EnemyManager, moves on a stage per
    /// kill, and on to the next level when the last stage's boss dies. A failed or left boss
    /// puts the level into a grind state, where its last stage repeats until fightBoss or
    /// resumeProgression starts the boss again. The next enemy after a kill comes
    /// EnemySpawnDelay seconds later.
    /// </summary>
    public class LevelManager : Manager<LevelManagerState, LevelManager.ILevelManagerData>
    {
        public interface ILevelManagerData : IManagerData
        {
            float EnemySpawnDelay { get; }
        }

        public static readonly DockyardEvent<ILevel> m_level_changed = new DockyardEvent<ILevel>();
        public static readonly DockyardEvent<ILevel> m_stage_changed = new DockyardEvent<ILevel>();
        public static readonly DockyardEvent<ILevel> m_level_completed = new DockyardEvent<ILevel>();

        // The level being played: the saved normal level, or a dungeon played from it.
        private Level m_level;
        private Level m_max_level;
        // The enemy this level spawned last; one that dies after the level moved on is ignored.
        private Enemy m_enemy;
        private bool m_spawn_pending;
        private float m_spawn_timer;
        private float m_level_time;

        public ILevel CurrentLevel { get { return m_level; } }

        /// <summary>
        /// The highest normal level reached since the last prestige.
        /// </summary>
        public ILevel MaxLevel { get { return m_max_level; } }

        public static void Log(string label, object value)
        {
            if (GameManager.Instance != null && GameManager.Instance.IsDebug)
                Console.WriteLine("(OX) {0}: {1}", label, value);
        }

        private static int PrestigeCount
        {
            get { return GameManager.Instance.PlayerManager.PrestigeCount; }
        }

        protected override void Start()
        {
            EnemyManager.clear();
            m_level = State.Level;
            m_max_level = State.MaxLevel > m_level.LevelNumber ? new StandardLevel(State.MaxLevel) : m_level;
        }

        /// <summary>
        /// Announces the current level and stage, and spawns its enemy now or after the delay.
        /// </summary>
        internal void startLevel(bool delay)
        {
            m_level_time = 0;
            m_level_changed.Fire(m_level);
            m_stage_changed.Fire(m_level);
            if (delay)
                scheduleSpawn();
            else
                spawnEnemy();
        }

        internal override void Update()
        {
            float delta_time = Time.DeltaTime;
            m_level_time += delta_time;
            EnemyManager.tick(delta_time);

            if (m_spawn_pending)
            {
                m_spawn_timer -= delta_time;
                if (m_spawn_timer <= 0)
                    spawnEnemy();
            }
        }

        private void scheduleSpawn()
        {
            m_spawn_pending = true;
            m_spawn_timer = Data.EnemySpawnDelay;
        }

        private void spawnEnemy()
        {
            m_spawn_pending = false;
            m_enemy = m_level.buildEnemy(m_level.State == LevelState.PROGRESSING);
            EnemyManager.spawn(m_enemy, m_level.LevelNumber);
        }

        internal void enemyDied(IEnemy enemy)
        {
            if (enemy != m_enemy)
                return;
            if (m_level.State == LevelState.BOSS_TIME && m_level.IsLastStage)
            {
                if (m_level.LevelType == LevelType.DUNGEON)
                {
                    Analytics.Instance.DungeonComplete(PrestigeCount, m_level.LevelNumber);
                    ManagerPack.GetManager<DungeonManager>().completeDungeon();
                }
                else
                {
                    Analytics.Instance.LevelComplete(PrestigeCount, m_level.LevelNumber, (int)m_level_time);
                    m_level_completed.Fire(m_level);
                }
                StartNextLevel();
                return;
            }

            m_level.nextStage();
            m_stage_changed.Fire(m_level);
            scheduleSpawn();
        }

        /// <summary>
        /// Moves on from the current level; a dungeon, which has no next level, returns to the
        /// normal level it was entered from.
        /// </summary>
        public void StartNextLevel()
        {
            Level next = m_level.nextLevel();
            if (next != null)
                State.Level = next;
            changeLevel(State.Level);
        }

        private void changeLevel(Level level)
        {
            m_enemy = null;
            EnemyManager.clear();
            m_level = level;
            if (level.LevelType != LevelType.DUNGEON && level.LevelNumber > m_max_level.LevelNumber)
            {
                State.MaxLevel = level.LevelNumber;
                m_max_level = level;
            }
            startLevel(true);
        }

        internal void bossTimerExpired(IEnemy boss)
        {
            if (boss != m_enemy)
                return;
            if (m_level.CanGrind)
            {
                Analytics.Instance.BossFailed(PrestigeCount, m_level.LevelNumber);
                grind(LevelState.DUNGEON);
            }
            else
            {
                Analytics.Instance.DungeonFailed(PrestigeCount, m_level.LevelNumber, m_level.CurrentStage);
                leaveDungeon();
            }
        }

        public void leaveBossFight()
        {
            if (m_level.State != LevelState.BOSS_TIME || !m_level.CanGrind)
                return;
            Analytics.Instance.BossQuit(PrestigeCount, m_level.LevelNumber);
            grind(LevelState.CLEARED);
        }

        private void grind(LevelState state)
        {
            m_enemy = null;
            EnemyManager.clear();
            m_level.State = state;
            m_stage_changed.Fire(m_level);
            scheduleSpawn();
        }

        public void fightBoss()
        {
            if (m_level.State != LevelState.DUNGEON && m_level.State != LevelState.CLEARED)
                return;
            m_level.setStage(m_level.MaxStages);
            m_level.State = LevelState.BOSS_TIME;
            m_stage_changed.Fire(m_level);
            spawnEnemy();
        }

        public void resumeProgression()
        {
            fightBoss();
        }

        public void enterDungeon()
        {
            var dungeons = ManagerPack.GetManager<DungeonManager>();
            if (!dungeons.DungeonAvailable || m_level.LevelType == LevelType.DUNGEON)
                return;
            Analytics.Instance.DungeonStart(PrestigeCount, m_max_level.LevelNumber);
            changeLevel(dungeons.Dungeon.createDungeon(m_max_level.LevelNumber));
        }

        public void quitDungeon()
        {
            if (m_level.LevelType != LevelType.DUNGEON)
                return;
            Analytics.Instance.DungeonQuit(PrestigeCount, m_level.LevelNumber, m_level.CurrentStage);
            leaveDungeon();
        }

        private void leaveDungeon()
        {
            DungeonManager.m_left_dungeon.Fire();
            changeLevel(State.Level);
        }

        public void DebugChangeLevel(int level)
        {
            State.Level = new StandardLevel(Math.Max(1, level));
            changeLevel(State.Level);
        }

        internal override void Prestige()
        {
            State.Level = new StandardLevel(1);
            State.MaxLevel = 1;
            m_max_level = State.Level;
            changeLevel(State.Level);
        }

        internal override string Key { get { return "Levels"; } }
    }

    public class LevelManagerState : ManagerState
    {
        /// <summary>
        /// The normal level being played, with its stage and state.
        /// </summary>
        [SerializeField]
        internal Level Level { get; set; }

        [SerializeField]
        internal int MaxLevel { get; set; }

        internal override void InitialSetup()
        {
            Level = new StandardLevel(1);
            MaxLevel = 1;
        }
    }
}
