/*
 * Plays the game automatically on a simulated clock to measure progression. Start erases
 * PlayerPrefs, builds a GameManager from the data list, then advances the clock by stepTime per
 * iteration and updates time and game on each step. Every timeBetweenPlays simulated seconds, Play
 * taps once and spends gold on the first locked hero and then on tap levels. A failed boss sets a
 * grind count that EnemyDied counts down before resuming progression. Once the target level is
 * reached, the Analyzer tables are saved through AnalyzerSaver.
 */
using Assets.Scripts.Management;
using Dorlezo.GameMath;
using Dorlezo.Heros;
using Dorlezo.Levels;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.Timing;
using Dorlezo.Util;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Developer
{
    public class GameSimulator : MonoBehaviour
    {
        // Setup
        [SerializeField, Header("Data")]
        private ManagerDataList data;

        [SerializeField]
        private int levels;
        [SerializeField]
        private AnalyzerSaver saver;

        // Display
        [SerializeField, Header("Display")]
        private RectTransform progressBar;

        [SerializeField]
        private Text levelText;
        [SerializeField]
        private Text timeText;

        // Simulation
        [SerializeField, Header("Simulation")]
        private float stepTime;

        // Time to wait until re-assessing hero buying, etc
        [Header("Personality")]
        [SerializeField]
        private float timeBetweenPlays;

        /// <summary>
        /// Number of kills in the DUNGEON state required after a failed boss before
        /// resumeProgression is called.
        /// </summary>
        [SerializeField]
        private int grindEnemiesOnFail;
        
        private Dorlezo.Managers.GameManager game;

        private HeroManager heros;
        private LevelManager levelManager;
        private int grindEnemies;

        private IEnumerator Start()
        {
            // All saved preferences are erased, so each run starts from a fresh state.
            PlayerPrefs.DeleteAll();

            game = new Dorlezo.Managers.GameManager(data, false);

            heros = ManagerPack.GetManager<HeroManager>();
            levelManager = ManagerPack.GetManager<LevelManager>();

            EnemyManager.m_enemy_timer_expired.StrippedEvent += BossLose;
            EnemyManager.m_enemy_died.StrippedEvent += EnemyDied;

            var previousLevel = 0;
            // Gold dropped by enemies goes straight into the bank.
            EnemyManager.m_enemy_drop_gold.Event += (g, e) =>
            {
                Bank.Instance.addGold(g);
            };

            var time = 0f;
            var nextPlayTime = timeBetweenPlays;
            Dorlezo.Timing.Time.Init(DateTime.Now, time);

            // Many steps can run in one frame because the coroutine yields only when the level
            // number rises. For example, stepTime 0.1 with timeBetweenPlays 5 gives a Play call
            // every 50 steps, whatever the frame rate.
            while (game.LevelManager.CurrentLevel.LevelNumber < levels)
            {
                time += stepTime;
                Dorlezo.Timing.Time.Update(stepTime, time);
                game.update();

                if (time >= nextPlayTime)
                {
                    nextPlayTime = time + timeBetweenPlays;
                    Play();
                }

                var level = game.LevelManager.CurrentLevel.LevelNumber;
                if (level > previousLevel)
                {
                    previousLevel = level;
                    yield return 0;
                }
                Display(time);
            }

            saver.Save();
        }

        private void BossLose()
        {
            Debug.Log("Failed boss");
            grindEnemies = grindEnemiesOnFail;
        }

        /// <summary>
        /// Kills outside the DUNGEON state do not count. Once the count is zero or below, every
        /// further kill calls resumeProgression again.
        /// </summary>
        private void EnemyDied()
        {
            if(levelManager.CurrentLevel.State == LevelState.DUNGEON)
            {
                grindEnemies--;
                if(grindEnemies <= 0)
                {
                    levelManager.resumeProgression();
                }
            }
        }

        private void Play()
        {
            game.playerClicked(false);

            // At most one hero is bought per Play, always the first locked one in list order. Tap
            // levels are then bought until the tap cost can no longer be paid.
            var hero = heros.Heros.FirstOrDefault(h => !h.IsUnlocked);
            if (hero != null)
            {
                var cost = hero.getLevelDiffCost(1);
                if (Bank.Instance.canAffordGold(cost))
                {
                    Debug.Log("Buying hero: " + hero.Name);
                    Bank.Instance.consumeGold(cost);
                    heros.unlockHero(hero.Definition);
                }
            }

            while (Bank.Instance.canAffordGold(game.PlayerManager.TapDamageAttribute.Cost))
            {
                Debug.Log("Buying Tap");
                Bank.Instance.consumeGold(game.PlayerManager.TapDamageAttribute.Cost);
                game.PlayerManager.increaseTapLevel(1);
            }
        }

        private void Display(float time)
        {
            var currentLevel = game.LevelManager.CurrentLevel.LevelNumber;
            // With levels 100 and current level 25, the bar is scaled to 0.25 along x.
            var progress = (float)currentLevel / levels;
            progressBar.localScale = new Vector3(progress, 1, 1);
            levelText.text = currentLevel + " / " + levels;

            // Hours wraps after a day: 90000 simulated seconds show as 01:00:00.
            var span = TimeSpan.FromSeconds(time);
            timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
        }
    }
}
