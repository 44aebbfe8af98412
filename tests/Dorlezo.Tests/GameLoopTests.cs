using System;
using System.IO;
using Dorlezo.GameMath;
using Dorlezo.Managers;
using NordeVex.Encryption;
using UnityEngine;
using Xunit;
using Time = Dorlezo.Timing.Time;

namespace Dorlezo.Tests
{
    [CollectionDefinition("game", DisableParallelization = true)]
    public class GameCollection { }

    /// <summary>
    /// The core game built from test data as the Unity side builds it, run frame by frame.
    /// </summary>
    [Collection("game")]
    public class GameLoopTests : IDisposable
    {
        private readonly string prefs = Path.Combine(Path.GetTempPath(), "dorlezo-game-" + Guid.NewGuid() + ".json");
        private float time;

        public GameLoopTests()
        {
            Environment.SetEnvironmentVariable("DORLEZO_PLAYERPREFS", prefs);
            PlayerPrefs.DeleteAll();
            Encryption.SetToken("test-token");
            Time.Init(new DateTime(2020, 1, 1, 12, 0, 0), 0);
        }

        public void Dispose()
        {
            File.Delete(prefs);
        }

        private void Frames(int count, float step = 0.1f)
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
            Action<BigInteger, Dorlezo.Enemies.EnemyType> drop = (gold, type) => { dropped += gold; Bank.Instance.addGold(gold); };
            EnemyManager.m_enemy_drop_gold.Event += drop;
            try
            {
                for (int i = 0; i < 6; i++)
                    game.playerClicked(false);
                Assert.False(EnemyManager.EnemyExists);
                Assert.Equal(1, dropped.Value);
                Assert.Equal(1, Bank.Instance.Gold.Value);
                Assert.Equal(2, game.LevelManager.CurrentLevel.CurrentStage);
                Frames(6);
                Assert.True(EnemyManager.EnemyExists);
            }
            finally { EnemyManager.m_enemy_drop_gold.Event -= drop; }
        }
    }
}
