/*
 * Scene-side front end that connects the core game to Unity UI and input. Awake registers the
 * singleton, wipes outdated PlayerPrefs, subscribes UI handlers to the core managers' static
 * events and scales the canvas. Start builds the core game, wires displays and droppers to its
 * managers, sets started and runs queued OnGameStart handlers. Update then advances time and the
 * core game each frame, the handlers turn core changes into displays, effects and drops, and
 * pause, quit and focus loss collect drops and save.
 */
using System;
using System.Collections;
using Assets.Scripts.Achievements;
using Assets.Scripts.Cards;
using Assets.Scripts.DailyRewards;
using Assets.Scripts.Effects;
using Assets.Scripts.GameInput;
using Assets.Scripts.Heros;
using Assets.Scripts.Lightbox.Objects;
using Assets.Scripts.Management;
using Assets.Scripts.Notifications;
using Assets.Scripts.Quests.UI;
using Assets.Scripts.Sets;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Levels;
using Assets.Scripts.UI.PlayerShop;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Collectables;
using NordeVex;
using NordeVex.Encryption;
using NordeVex.InAppPurchase;
using NordeVex.SocialUtils;
using Dorlezo;
using Dorlezo.Enemies;
using Dorlezo.GameMath;
using Dorlezo.Heros;
using Dorlezo.Items;
using Dorlezo.Levels;
using Dorlezo.Levels.Dungeons;
using Dorlezo.Managers;
using Dorlezo.Management;
using Dorlezo.Rewards;
using Dorlezo.Util;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using TimeManager = Dorlezo.Timing.Time;

namespace Assets.Scripts
{
    public sealed class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Stored under PREFS_KEY; checkPlayerPrefVersion deletes all PlayerPrefs whenever the
        /// saved value differs from this one.
        /// </summary>
        public const string PREFS_VERSION = "0.24.0";
        private const string PREFS_KEY = "DataVersion";

        public const string FONT_POOL_NAME = "Fonts";
        public const string PADDED_ONE_DIGIT_FLOAT = "0.0";

        public static void Log(string s, params object[] args)
        {
            Debug.Log(string.Format("(OX) {0}", string.Format(s, args)));
        }

        /// <summary>
        /// Starts with an empty handler so the call in Start never hits null. After Start fires it,
        /// it is set to null, and later subscribers go through the started branch of OnGameStart
        /// instead.
        /// </summary>
        private static event System.Action onGameStart = () => { };

        public static event System.Action OnGameStart
        {
            add
            {
                // Once the game has started, a new subscriber runs at once instead of being
                // stored, so components created later still get one call.
                if (started)
                    value();
                else
                    onGameStart += value;
            }
            remove { onGameStart -= value; }
        }

        private static bool started = false;
        public static bool Started
        {
            get { return started; }
        }

        private float m_autoclick_clickTime;
        private float m_autoclick_delay;

		public bool ShowHeroDamage { get; set; }

        private static GameManager m_instance;
        public static GameManager Instance
        {
            get
            {
                return m_instance;
            }
        }

        public static Transform HeroTarget
        {
            get { return m_instance.m_hero_target; }
        }

        private Dorlezo.Managers.GameManager m_game;

        [SerializeField]
        private ManagerDataList dataList;

        [SerializeField]
        private EnemyHealth m_health_display;
        [SerializeField]
        private LevelCounter m_level_display;
        [SerializeField]
        private StageCounter m_stage_display;
        [SerializeField]
        private StageTimer m_stage_timer;
        [SerializeField]
        private GoldDisplay m_gold_display;

        [SerializeField]
        private HeroDisplay m_hero_manager;

        [SerializeField]
        private GoldDropper dropper;
        [SerializeField]
        private CameraShake m_camera_shake;
        
        [SerializeField]
        private PlayerStats m_player_stats;

        [SerializeField]
        private AchievementManager m_achievement_manager;

        [SerializeField]
        private LevelSetSelector m_level_set_selector;

        [SerializeField]
        private QuestLog m_quest_log;

        [SerializeField]
        private PlayerShop m_player_shop;

        [SerializeField]
        private DailyRewards.DailyRewards m_daily_rewards;

        [SerializeField]
        private SwipeRecognizer m_swipe_recognizer;

        [SerializeField]
        private CardTreeViewer m_card_tree_viewer;

        [SerializeField]
        private DungeonMenu m_dungeon_menu;

        public Dorlezo.GameMath.BigInteger EnemyGold
        {
            get { return EnemyManager.Enemy.GoldValue; }
        }

        [SerializeField]
        private Transform m_font_spawn;
        private Vector3 m_screen_half;

        /// <summary>
        /// Set by clearData. Pause, quit and focus loss check it so the game is not saved back into
        /// PlayerPrefs right after they were wiped.
        /// </summary>
        public static bool ResetQuitting { get; private set; }

        [SerializeField] private Notification bossFailed;
        [SerializeField]
        private Transform m_hero_target;

        private void Awake() {
            m_instance = this;
            m_screen_half = new Vector3(Screen.width, Screen.height) / 2;

            // Runs in Awake, before Start builds the core game from dataList.
            checkPlayerPrefVersion();
            hookupGameManagers();

			// The canvas reference pixels per unit grows linearly with screen width. For example,
			// 1080 px gives 1080 × 0.1223 + 48.87 ≈ 180.95.
			setDPI (Screen.width * 0.1223f + 48.87f);
        }

		public UnityEngine.UI.CanvasScaler m_scaler;
		public void setDPI (float reference){m_scaler.referencePixelsPerUnit = reference;}

        private void checkPlayerPrefVersion() {
            // On first launch there is no key, so the version is simply stored. A differing
            // version deletes every key, and in either case the current version is written back
            // afterwards.
            if (PlayerPrefs.HasKey(PREFS_KEY)) {
                var data_version = PlayerPrefs.GetString(PREFS_KEY);
                if (data_version != PREFS_VERSION) {
                    Log("Found player prefs version '{0}'. Deleting data.", data_version);
                    PlayerPrefs.DeleteAll();
                }
            }
            PlayerPrefs.SetString(PREFS_KEY, PREFS_VERSION);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Subscribing in Awake puts the UI handlers in place before Start constructs the core
        /// game.
        /// </summary>
        private void hookupGameManagers() {
            EnemyManager.m_enemy_spawned.Event += onEnemySpawned;
            EnemyManager.m_timed_spawned.Event += onTimedEnemySpawned;

            EnemyManager.m_player_damage_enemy.Event += onPlayerDamageEnemy;
            EnemyManager.m_hero_damage_enemy.Event += onHeroDamageEnemy;

            EnemyManager.m_enemy_died.Event += onEnemyDied;
            EnemyManager.m_enemy_timer_expired.Event += onEnemyTimerExpired;
            EnemyManager.m_enemy_timer_changed.Event += onEnemyTimerChanged;

            EnemyManager.m_enemy_drop_gold.Event += onGoldDropped;

            // Tap gold always passes 1 as Drop's second argument, while enemy gold picks a random
            // value in onGoldDropped.
            Dorlezo.Player.TapGoldManager.OnDropGold.Event += i =>
            {
                dropper.Drop(i, 1, "tap gold", "tap gold");
            };

            LevelManager.m_stage_changed.Event += onStageChanged;
            LevelManager.m_level_changed.Event += onLevelChanged;
            Dorlezo.Managers.GameManager.m_player_prestige.Event += playerPrestiged;

            Bank.m_gold_balance_change.Event += onGoldChanged;

            DungeonManager.m_dungeon_available.Event += m_dungeon_menu.dungeonAvailable;

            DungeonManager.m_dungeon_completed.Event += m_dungeon_menu.dungeonCompleted;

            ItemManager.m_itemsLoaded.Event += m_player_shop.OnItemsLoaded;
        }

        private void OnDestroy() {
            unhookGameManagers();
        }

        private void unhookGameManagers() {
            EnemyManager.m_enemy_spawned.Event -= onEnemySpawned;
            EnemyManager.m_timed_spawned.Event -= onTimedEnemySpawned;

            EnemyManager.m_player_damage_enemy.Event -= onPlayerDamageEnemy;
            EnemyManager.m_hero_damage_enemy.Event -= onHeroDamageEnemy;

            EnemyManager.m_enemy_died.Event -= onEnemyDied;
            EnemyManager.m_enemy_timer_expired.Event -= onEnemyTimerExpired;
            EnemyManager.m_enemy_timer_changed.Event -= onEnemyTimerChanged;

            EnemyManager.m_enemy_drop_gold.Event -= onGoldDropped;

            LevelManager.m_stage_changed.Event -= onStageChanged;
            LevelManager.m_level_changed.Event -= onLevelChanged;

            Bank.m_gold_balance_change.Event -= onGoldChanged;
        }

        // Use this for initialization
        private void Start() {
            Log("Initializing Frontend");
            
			// The drag threshold scales with screen density, so 320 dpi gives 32 pixels. Unity
			// reports 0 dpi when it is unknown, which makes the threshold 0.
			EventSystem.current.pixelDragThreshold = (int)(Screen.dpi / 10);

            // The core game is built here, after every Awake, and the displays and droppers below
            // are wired to its managers before started is set.
            m_game = new Dorlezo.Managers.GameManager(dataList, Debug.isDebugBuild);

            m_level_display.setLevelManager(m_game.LevelManager);
            
            m_player_stats.SetHero(ManagerPack.GetManager<HeroManager>());
            m_dungeon_menu.setManager(ManagerPack.GetManager<DungeonManager>());

            RewardManager.SetDroppers(GoldDropper.Instance, PremiumDropper.Instance, AlternateDropper.Instance);

            // Set before the handlers run, so any subscriber added during those callbacks is
            // invoked at once by OnGameStart.
            started = true;

            onGameStart();
            onGameStart = null;
        }

        public void clearData() {

            PlayerPrefs.DeleteAll();
            ResetQuitting = true;

            UTNotifications.Manager.Instance.CancelAllNotifications();
            Application.Quit();
        }

        // Update is called once per frame
        private void Update() {

            // This check comes before the started gate, so Delete wipes data and quits at any
            // point.
            if (Input.GetKeyDown(KeyCode.Delete)) {
                clearData();
            }

            // m_game stays null until Start finishes, so time and core updates are skipped until
            // then.
            if (started == false) return;

            // Time advances first so that m_game.update sees this frame's delta.
            TimeManager.Update(Time.deltaTime, Time.realtimeSinceStartup);

            m_game.update();
        }

        public PrestigeRewards getPrestigeRewards() {
            return m_game.getPrestigeRewards();
        }

        public void prestige() {
            m_game.prestige();
        }

        private void playerPrestiged(PrestigeRewards rewards) {            
            // Coins still on screen at prestige are deactivated, not collected.
            var coins = FindObjectsOfType<CoinController>();
            foreach (var coin in coins) {
                coin.gameObject.SetActive(false);
            }
            m_hero_manager.prestige();
            m_level_display.Reset();
            m_level_set_selector.prestige();

            SocialWrapper.ReportPrestigeScore(m_game.PlayerManager.PrestigeCount);
        }
        
        public void PlayerTap() {
            playerClicked(false);
        }

        private void playerClicked(bool insta_kill) {
            m_game.playerClicked(insta_kill);
        }

        private void updateTimerStatus(bool is_timed) {
            if (is_timed) {
                m_stage_timer.show();
            } else {
                m_stage_timer.hide();
            }
        }

        public void swipeRecognized(Vector2 direction) {
            m_game.swipeRecognized(direction.x, direction.y);
        }

		void OnApplicationPause () {
			// Skipped before Start has created m_game and after clearData has wiped the data.
			if (m_game != null && !ResetQuitting) {
				collectDrops ();
				Save ();
			}
		}

		void OnApplicationQuit () {
			if (m_game != null && !ResetQuitting) {
				collectDrops ();
				Save ();
			}
		}

        private IEnumerator OnApplicationFocus(bool state)
        {
            if (started == false)
                yield break;

            // On regaining focus the coroutine yields once before reloading idle gold.
            if(state == true)
                yield return 0;

            if (state) {
                ManagerPack.GetManager<Dorlezo.IdleGold>().TryLoadIdleGold();
            } else if (!ResetQuitting) {
                collectDrops();
                Save();
            }

			// Outside the editor the game freezes while unfocused and resumes when focus returns.
			if(!Application.isEditor)
				Time.timeScale = state ? 1 : 0;
        }

        /// <summary>
        /// Each ICollectable found in the scene is collected before the game saves.
        /// </summary>
        private void collectDrops() {
            var collectables = FindObjectsOfType<ICollectable>();
            foreach (var collectable in collectables) {
                collectable.collectOnClose();
            }
        }

        public void startBossFight() {
            m_game.LevelManager.fightBoss();
        }

        public void leaveBossFight() {
            m_game.LevelManager.leaveBossFight();
        }

        public void resumeProgression() {
            m_game.LevelManager.resumeProgression();
        }

        public void leaveDungeon() {
            m_game.LevelManager.quitDungeon();
        }

        private void onEnemySpawned(IEnemy enemy, int level) {
            m_health_display.setAmount(enemy.Health, enemy.MaxHealth);
            m_level_set_selector.ChangeEnemy(enemy);
        }

        private void onTimedEnemySpawned(ITimedEnemy enemy, int level) {
            m_health_display.setAmount(enemy.Health, enemy.MaxHealth);
            m_stage_timer.setTimer(enemy.RemainingTime, enemy.MaxTime);
            m_level_set_selector.ChangeEnemy(enemy);
        }

        private void onStageChanged(ILevel level) {
            if (level.LevelType == LevelType.DUNGEON) {
                dungeonUpdate(level);
            } else {
                levelUpdate(level);
            }
        }

        private void onLevelChanged(ILevel level) {
            m_level_display.SetLevel((int)level.LevelNumber);
            

            if (level.LevelType == LevelType.DUNGEON) {
                m_level_set_selector.LoadDungeon();
                dungeonUpdate(level);
            } else {
                m_level_set_selector.LoadLevel(level.LevelNumber);
                levelUpdate(level);
                
                // The level score is reported only when the new level's number equals
                // LevelManager.MaxLevel's number.
                if (ManagerPack.GetManager<LevelManager>().MaxLevel.LevelNumber == level.LevelNumber) {
                    SocialWrapper.ReportLevelScore(level.LevelNumber);
                }
            }
        }

        private void levelUpdate(ILevel level) {
            m_stage_display.setStage(level);
            // The stage timer is shown only while the level's state is ALIVE.
            updateTimerStatus(level.State == LevelState.ALIVE);
        }

        private void dungeonUpdate(ILevel level) {
            updateTimerStatus(level.State == LevelState.ALIVE);
            m_stage_display.dungeon(level);
        }

        private void onHeroDamageEnemy(BigInteger damage, IEnemy enemy) {
            m_health_display.UpdateAmount(enemy.Health, enemy.PercentHealth);

            if (ShowHeroDamage) {
                showDamageText(damage, false);
            }
        }

        private void onPlayerDamageEnemy(BigInteger damage, IEnemy enemy, bool crit, float mag) {
            m_health_display.UpdateAmount(enemy.Health, enemy.PercentHealth);

            showDamageText(damage, crit, mag);

            if (crit) {
                m_camera_shake.Shake(0.15f);
            }

            m_player_stats.PlayerDamage(damage);
        }

        /// <summary>
        /// The text spawns at a random point in the upper half of a unit circle around m_font_spawn
        /// and is pushed outward along that direction. The point is converted to screen coordinates
        /// measured from the screen centre. Crits are red and have their magnitude multiplied by
        /// 1.5.
        /// </summary>
        private void showDamageText(BigInteger damage, bool crit, float mag = 1.0f) {
            var damage_font = PoolManager<string>.getPool(FONT_POOL_NAME).getObject();
            Vector3 offset = UnityEngine.Random.insideUnitCircle;
            // Negative y is mirrored upward so the text never starts below the spawn point.
            offset.y = Mathf.Abs(offset.y);
            var force = offset.normalized;
            offset = Camera.main.WorldToScreenPoint(m_font_spawn.position + offset) - m_screen_half;
            damage_font.GetComponent<FontObjectController>().setText(
                damage.ToReadable(4, 2), crit ? Color.red : Color.white, offset, force, 0.25f, mag *(crit ? 1.5f : 1.0f) );

            damage_font.SetActive(true);
        }

        private void onEnemyDied(IEnemy enemy) {
            m_level_set_selector.KillEnemy();
        }

        private void onEnemyTimerExpired(ITimedEnemy enemy) {
            NotificationManager.Enqueue(bossFailed);
        }

        private void onEnemyTimerChanged(ITimedEnemy enemy) {
            m_stage_timer.setTimer(enemy.RemainingTime, enemy.MaxTime);
        }

        private void onGoldDropped(BigInteger amount, EnemyType type) {
            int worth;
            switch (type) {
                case EnemyType.NORMAL:
                case EnemyType.REGIONAL:
                    // Random.Range with ints excludes the maximum, so normal and regional enemies
                    // get 6 to 9 and bosses get 2 to 3. Any other type throws.
                    worth = UnityEngine.Random.Range(6, 10);
                    break;
                case EnemyType.BOSS:
                case EnemyType.DUNGEON_BOSS:
                    worth = UnityEngine.Random.Range(2, 4);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
            dropper.Drop(amount, worth, "enemy drop", type.ToString());
        }

        private void onGoldChanged(BigInteger amount, BigInteger delta) {
            m_gold_display.setAmount(amount);
        }

        

        public void dropPremium(int premium, string itemID, string itemType) {
            PremiumDropper.Instance.DropMulti(premium, itemID, itemType);
        }

        public void dropAlternate(int alternate, string itemID, string itemType) {
            AlternateDropper.Instance.DropMulti(alternate, itemID, itemType);
        }

        public void showLeaderboards() {
            SocialWrapper.ShowLeaderboardUI(true);
        }

        public void Save()
        {
            // Saved with the server time from the timing module, then PlayerPrefs is flushed to
            // disk.
            m_game.saveData(TimeManager.ServerNow);
            PlayerPrefs.Save();
        }

        public void RestorePurchases()
        {
            IAPStoreFront.Instance.RestoreCompletedTransactions();
        }
    }
}
