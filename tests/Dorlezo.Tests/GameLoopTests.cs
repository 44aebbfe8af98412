/*
 * Plays the core game, built from GameData, frame by frame with no Unity scene, and checks taps,
 * stages, the boss timer, heroes, the clone, prestige, saving and idle gold. The game lives in
 * statics: GameManager.Instance, ManagerPack, Bank.Instance, the static Time clock and the time
 * field here. Each new GameManager is the one that Frames drives. Each test subscribes to static
 * events and unsubscribes in finally, so its handlers never fire in a later test. The constructor
 * gives each test its own prefs file and the same starting clock, so saving and loading start
 * clean.
 */
using System;
using System.IO;
using System.Linq;
using Dorlezo.Enemies;
using Dorlezo.GameMath;
using Dorlezo.Heros;
using Dorlezo.Levels;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.Player;
using DamageSource = Dorlezo.Util.DamageSource;
using PrestigeRewards = Dorlezo.Util.PrestigeRewards;
using NordeVex.Encryption;
using UnityEngine;
using Xunit;
using Time = Dorlezo.Timing.Time;

namespace Dorlezo.Tests
{
    /// <summary>
    /// Tests in this collection run one at a time, because they share the static game, bank,
    /// managers and clock.
    /// </summary>
    [CollectionDefinition("game", DisableParallelization = true)]
    public class GameCollection { }

    /// <summary>
    /// The core game built from test data as the Unity side builds it, run frame by frame.
    /// </summary>
    [Collection("game")]
    public class GameLoopTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own prefs file, which
        /// Dispose deletes.
        /// </summary>
        private readonly string prefs = Path.Combine(Path.GetTempPath(), "dorlezo-game-" + Guid.NewGuid() + ".json");

        public GameLoopTests()
        {
            // Sets DORLEZO_PLAYERPREFS to this test's file before any PlayerPrefs call is made.
            Environment.SetEnvironmentVariable("DORLEZO_PLAYERPREFS", prefs);
            PlayerPrefs.DeleteAll();
            Encryption.SetToken("test-token");
            // The static time field would otherwise carry on from the last test. Time.Init pins
            // the server clock to the same moment with a frame time of 0, so saved times compare
            // the same way in every run.
            time = 0;
            Time.Init(new DateTime(2020, 1, 1, 12, 0, 0), 0);
        }

        public void Dispose()
        {
            File.Delete(prefs);
        }

        private static float time;

        /// <summary>
        /// Each frame adds step to the running time, hands both the step and the total to
        /// Time.Update, then updates the newest GameManager. At the default 0.1 s, Frames(6) is 0.6
        /// s of play.
        /// </summary>
        private static void Frames(int count, float step = 0.1f)
        {
            for (int i = 0; i < count; i++)
            {
                time += step;
                Time.Update(step, time);
                GameManager.Instance.update();
            }
        }

        [Fact]
        public void TapsKillTheEnemyAndItsGoldRaisesTheBalance()
        {
            var game = new GameManager(new GameData(), false);
            BigInteger dropped = 0;
            // The handler both counts the gold dropped and credits the bank itself, and the
            // assertions below expect 1 for both.
            Action<BigInteger, Dorlezo.Enemies.EnemyType> drop = (gold, type) => { dropped += gold; Bank.Instance.addGold(gold); };
            EnemyManager.m_enemy_drop_gold.Event += drop;
            BigInteger tapGold = 0;
            Action<BigInteger> onTapGold = g => tapGold += g;
            TapGoldManager.OnDropGold.Event += onTapGold;
            try
            {
                game.playerClicked(false);
                ManagerPack.GetManager<TapGoldManager>().Enable(3);
                // With the first click, that is six taps of 2 each, 12 in all, which is enough to
                // kill the 11-health enemy on the sixth tap.
                for (int i = 0; i < 5; i++)
                    game.playerClicked(false);
                Assert.InRange(tapGold.Value, 9, 15);
                Assert.False(EnemyManager.EnemyExists);
                Assert.Equal(1, dropped.Value);
                Assert.Equal(1, Bank.Instance.Gold.Value);
                Assert.Equal(2, game.LevelManager.CurrentLevel.CurrentStage);
                // The kill advanced the stage. The next enemy appears only after LevelData's 0.5 s
                // delay, which these 0.6 s of frames cover.
                Frames(6);
                Assert.True(EnemyManager.EnemyExists);
            }
            finally
            {
                EnemyManager.m_enemy_drop_gold.Event -= drop;
                TapGoldManager.OnDropGold.Event -= onTapGold;
            }
        }
    
        /// <summary>
        /// One click with true ends the current enemy in these tests. The frames that follow let
        /// the next enemy spawn, so a later Kill always finds a target.
        /// </summary>
        private static void Kill(GameManager game)
        {
            game.playerClicked(true);
            Frames(6);
        }

        [Fact]
        public void StagesLeadToATimedBossWhoseFailureGrindsUntilFoughtAgain()
        {
            var game = new GameManager(new GameData(), false);
            ILevel level = game.LevelManager.CurrentLevel;
            int expired = 0;
            ILevel completed = null;
            Action<ITimedEnemy> onExpired = e => expired++;
            Action<ILevel> onCompleted = l => completed = l;
            EnemyManager.m_enemy_timer_expired.Event += onExpired;
            LevelManager.m_level_completed.Event += onCompleted;
            try
            {
                // Nine kills take the level from stage 1 to stage 10, where the boss spawns and
                // the state turns to ALIVE.
                for (int i = 0; i < 9; i++)
                {
                    Assert.Equal(LevelState.PROGRESSING, level.State);
                    Kill(game);
                }
                Assert.Equal(10, level.CurrentStage);
                Assert.Equal(LevelState.ALIVE, level.State);
                var boss = Assert.IsAssignableFrom<ITimedEnemy>(EnemyManager.Enemy);
                Assert.Equal(EnemyType.BOSS, boss.EnemyType);

                EnemyManager.PauseTime = true;
                // With PauseTime set, 50 frames (5 s) leave the boss timer untouched.
                Frames(50);
                Assert.Equal(boss.MaxTime, boss.RemainingTime);
                EnemyManager.PauseTime = false;
                // At 10 frames a second, MaxTime times 10 frames spends the whole timer, and two
                // more frames give a margin; a MaxTime of 30 s would give 302 frames.
                Frames((int)(boss.MaxTime * 10) + 2);
                Assert.Equal(1, expired);
                Assert.Equal(LevelState.DUNGEON, level.State);

                // After the timer expires, the level grinds in DUNGEON: kills neither advance
                // stage 10 nor bring back a timed enemy.
                Frames(6);
                Kill(game);
                Assert.Equal(10, level.CurrentStage);
                Assert.Equal(LevelState.DUNGEON, level.State);
                Assert.False(EnemyManager.Enemy is ITimedEnemy);

                // As the simulator does, progression resumes from a death in the grind.
                Action resume = game.LevelManager.resumeProgression;
                // The handler is attached for this one death only, so later kills in the test do
                // not resume progression again.
                EnemyManager.m_enemy_died.StrippedEvent += resume;
                game.playerClicked(true);
                EnemyManager.m_enemy_died.StrippedEvent -= resume;
                Assert.Equal(LevelState.BOSS_TIME, level.State);
                Assert.Equal(1, game.LevelManager.CurrentLevel.LevelNumber);
                Assert.True(EnemyManager.Enemy is ITimedEnemy);
                // Leaving the fight marks the level CLEARED and the next spawn is an ordinary
                // enemy. fightBoss then brings the timed boss back without completing the level.
                game.LevelManager.leaveBossFight();
                Assert.Equal(LevelState.CLEARED, level.State);
                Frames(6);
                Assert.False(EnemyManager.Enemy is ITimedEnemy);
                game.LevelManager.fightBoss();
                Assert.True(EnemyManager.Enemy is ITimedEnemy);
                Assert.Null(completed);

                // Killing the boss completes level 1 and opens level 2 at stage 1, which is now
                // also the highest level reached.
                Kill(game);
                Assert.Same(level, completed);
                ILevel next = game.LevelManager.CurrentLevel;
                Assert.Equal(new[] { 2, 1 }, new[] { next.LevelNumber, next.CurrentStage });
                Assert.Equal(LevelState.PROGRESSING, next.State);
                Assert.Same(next, game.LevelManager.MaxLevel);
            }
            finally
            {
                EnemyManager.m_enemy_timer_expired.Event -= onExpired;
                LevelManager.m_level_completed.Event -= onCompleted;
            }
        }

        /// <summary>
        /// Strikes as the hero views do when an attack lands.
        /// </summary>
        private static readonly Action<IHero> strike = h => h.Strike();

        [Fact]
        public void AHeroBoughtWithGoldDealsDamageOverTime()
        {
            var game = new GameManager(new GameData(), false);
            var heros = ManagerPack.GetManager<HeroManager>();
            // strike is one stored delegate, so the -= in finally removes exactly the handler
            // added here; a second lambda written out would not match it.
            HeroManager.m_hero_attack.Event += strike;
            try
            {
                Frames(25);
                // After 2.5 s of frames the first enemy has spawned and is untouched at its full
                // 11 health.
                Assert.Equal(11, EnemyManager.Enemy.Health.Value);

                IHero hero = heros.Heros[0];
                // 25 gold less the cost leaves the 5 asserted below, so the first level costs 20
                // here. The gold is taken before unlockHero is called, and unlockHero charges
                // nothing more.
                Bank.Instance.addGold(25);
                Assert.True(Bank.Instance.canAffordGold(hero.getLevelDiffCost(1)));
                Bank.Instance.consumeGold(hero.getLevelDiffCost(1));
                heros.unlockHero(hero.Definition);
                Assert.Equal(5, Bank.Instance.Gold.Value);
                Assert.Equal(6, hero.DamagePerSecond.Value);

                // 1.2 s later the enemy has lost 6 of its 11 health to the hero. The next 1.3 s
                // finishes it and moves the level to stage 2.
                Frames(12);
                Assert.Equal(5, EnemyManager.Enemy.Health.Value);
                Frames(13);
                Assert.Equal(2, game.LevelManager.CurrentLevel.CurrentStage);
            }
            finally { HeroManager.m_hero_attack.Event -= strike; }
        }

        [Fact]
        public void TheCloneAttacksInSetsUntilDisabled()
        {
            new GameManager(new GameData(), false);
            var clone = ManagerPack.GetManager<CloneManager>();
            int attacks = 0, sets = 0, ends = 0;
            Action<DamageSource> onDamage = d => { if (d == DamageSource.CLONE) attacks++; };
            Action onSet = () => sets++, onEnd = () => ends++;
            EnemyManager.m_player_damage.Event += onDamage;
            CloneManager.OnSetStart.Event += onSet;
            CloneManager.OnCloneEnd.Event += onEnd;
            try
            {
                clone.Enable(1);
                // 0.8 s after Enable no set has started yet. By 3.2 s there have been three clone
                // attacks in two sets; 11 health less 3 hits of 2 leaves 5.
                Frames(8);
                Assert.Equal(0, sets);
                Frames(24);
                Assert.Equal(new[] { 3, 2, 0 }, new[] { attacks, sets, ends });
                Assert.Equal(5, EnemyManager.Enemy.Health.Value);
                // After Disable, 3 s more brings one end event and no further attacks.
                clone.Disable();
                Frames(30);
                Assert.Equal(new[] { 3, 1 }, new[] { attacks, ends });
            }
            finally
            {
                EnemyManager.m_player_damage.Event -= onDamage;
                CloneManager.OnSetStart.Event -= onSet;
                CloneManager.OnCloneEnd.Event -= onEnd;
            }
        }

        /// <summary>
        /// Twelve kills: nine reach the boss, the tenth kills it and opens level 2, and two more
        /// reach stage 3. The Knight levels from 1 to 10, the tap level goes up by 4 to 5, and 500
        /// gold is added. The save test asserts exactly these figures.
        /// </summary>
        private static GameManager PlayToLevelTwo()
        {
            var game = new GameManager(new GameData(), false);
            for (int i = 0; i < 12; i++)
                Kill(game);
            var heros = ManagerPack.GetManager<HeroManager>();
            foreach (var hero in heros.Heros)
                heros.unlockHero(hero.Definition);
            heros.levelHero(heros.Heros[0].Definition, 9);
            game.PlayerManager.increaseTapLevel(4);
            Bank.Instance.addGold(500);
            return game;
        }

        [Fact]
        public void PrestigePaysShardsAndStartsGoldLevelAndHeroesOver()
        {
            var game = PlayToLevelTwo();
            PrestigeRewards paid = null;
            int countSeen = -1;
            Action<PrestigeRewards> onPrestige = r => paid = r;
            Action onPlayer = () => countSeen = game.PlayerManager.PrestigeCount;
            GameManager.m_player_prestige.Event += onPrestige;
            PlayerManager.OnPrestige.Event += onPlayer;
            try
            {
                PrestigeRewards rewards = game.getPrestigeRewards();
                // The three bonuses add up: 1 + 1 + 3 = 5 shards.
                Assert.Equal(new[] { 1d, 1d, 3d, 5d }, new[] { rewards.HeroBonus.Value, rewards.LevelBonus.Value, rewards.TeamBonus.Value, rewards.Total.Value });
                Assert.True(rewards.IsFullTeam);

                game.prestige();
                Assert.Equal(5, paid.Total.Value);
                // The PlayerManager handler sees the prestige count already raised to 1 when it
                // fires.
                Assert.Equal(1, countSeen);
                Assert.Equal(5, Bank.Instance.Alternate.Value);
                Assert.Equal(0, Bank.Instance.Gold.Value);
                Assert.Equal(new[] { 1, 1, 1 }, new[] { game.LevelManager.CurrentLevel.LevelNumber, game.LevelManager.CurrentLevel.CurrentStage, game.LevelManager.MaxLevel.LevelNumber });
                Assert.All(ManagerPack.GetManager<HeroManager>().Heros, h => Assert.False(h.IsUnlocked || h.Level > 0));
                Assert.Equal(1, game.PlayerManager.TapDamageAttribute.Level);
                // With every hero locked again after the reset, the team is no longer full.
                Assert.False(game.getPrestigeRewards().IsFullTeam);
            }
            finally
            {
                GameManager.m_player_prestige.Event -= onPrestige;
                PlayerManager.OnPrestige.Event -= onPlayer;
            }
        }

        [Fact]
        public void ASavedGameBuiltAgainResumesWhereItWas()
        {
            var game = PlayToLevelTwo();
            // Building a new GameManager below loads what this save wrote to the test's prefs
            // file. The new game becomes GameManager.Instance.
            game.saveData(Time.ServerNow);

            var again = new GameManager(new GameData(), false);
            Assert.NotSame(game, GameManager.Instance);
            ILevel level = again.LevelManager.CurrentLevel;
            Assert.Equal(new[] { 2, 3, 2 }, new[] { level.LevelNumber, level.CurrentStage, again.LevelManager.MaxLevel.LevelNumber });
            Assert.Equal(LevelState.PROGRESSING, level.State);
            Assert.True(EnemyManager.EnemyExists);
            Assert.Equal(500, Bank.Instance.Gold.Value);
            Assert.Equal(5, again.PlayerManager.TapDamageAttribute.Level);
            IHero[] heros = ManagerPack.GetManager<HeroManager>().Heros;
            Assert.Equal(new[] { 10, 1, 1 }, heros.Select(h => h.Level));
            Assert.All(heros, h => Assert.True(h.IsUnlocked));
        }

        [Fact]
        public void IdleGoldPaysForTheTimeAwayUpToTheCap()
        {
            var game = new GameManager(new GameData(), false);
            var heros = ManagerPack.GetManager<HeroManager>();
            heros.unlockHero(heros.Heros[0].Definition);
            game.saveData(Time.ServerNow);

            BigInteger paid = 0;
            Action<BigInteger> onLoaded = g => paid = g;
            IdleGold.OnIdleGoldLoaded.Event += onLoaded;
            try
            {
                Time.Init(Time.ServerNow.AddHours(1), time);
                // Building again one hour after the save pays idle gold as the game loads. Only
                // the 600 s cap counts: 600 × 6 / 11 is 327.27, and the asserted amount is its
                // whole part, 327.
                new GameManager(new GameData(), false);
                // 6 DPS against 11 health at 1 gold is 6/11 gold a second, for the 10 minute cap.
                Assert.Equal(327, paid.Value);
            }
            finally { IdleGold.OnIdleGoldLoaded.Event -= onLoaded; }
        }
    }
}
