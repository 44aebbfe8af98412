using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Assets.Scripts.Tournaments;
using NordeVex.Promotions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one per process: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Player.Tests
{
    /// <summary>
    /// The splash scene's remote data and the tournaments, through the scripts and the game server
    /// stand-in on loopback, its clock running with the game's.
    /// </summary>
    public class ServerTests : IDisposable
    {
        private readonly string prefs = Path.Combine(Path.GetTempPath(), "dorlezo-server-" + Guid.NewGuid() + ".json");
        private readonly GameServer.Server server = new GameServer.Server(GameServer.ServerData.Load(null));

        public ServerTests()
        {
            Environment.SetEnvironmentVariable("DORLEZO_PLAYERPREFS", prefs);
            PlayerPrefs.DeleteAll();
            PlayerLoop.Reset();
            PlayerLoop.EchoLog = false;
            ForgetHandlers();
            var start = DateTime.UtcNow;
            server.Clock = () => start.AddSeconds(UnityEngine.Time.realtimeSinceStartup);
        }

        public void Dispose()
        {
            server.Stop();
            PlayerLoop.Reset();
            ForgetHandlers();
            File.Delete(prefs);
        }

        // The game hooks its scene's objects to the core's static events, once per run of the app;
        // each test's game starts as a new run: none hooked, the game, its products, the remote
        // data and the sales not loaded.
        internal static void ForgetHandlers()
        {
            var flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            typeof(Assets.Scripts.GameManager).GetField("started", flags).SetValue(null, false);
            typeof(Assets.Scripts.GameManager).GetField("onGameStart", flags).SetValue(null, (Action)delegate { });
            typeof(Dorlezo.EventTracking.EventTracker).GetField("hooked", flags).SetValue(null, false);
            typeof(NordeVex.InAppPurchase.IAPStoreFront).GetProperty("ProductsLoaded").SetValue(null, false);
            typeof(Assets.Scripts.RemoteDataLoader).GetField("started", flags).SetValue(null, false);
            typeof(Assets.Scripts.RemoteDataLoader).GetField("onDataLoaded", flags).SetValue(null, (Action)delegate { });
            foreach (var name in new[] { "m_promotions", "m_used_promotions" })
                typeof(Promotions).GetField(name, flags).SetValue(null, null);
            typeof(NordeVex.InAppPurchase.IAPStoreFront).GetField("OnProductsLoaded", flags).SetValue(null, (Action<UnityEngine.Purchasing.Product[]>)delegate { });
            foreach (var type in new[] { typeof(Dorlezo.Util.DockyardEvent), typeof(Assets.Scripts.GameManager) }.SelectMany(t => t.Assembly.GetTypes()))
            {
                foreach (var field in type.GetFields(flags).Where(f => !f.IsLiteral && f.FieldType.Name.StartsWith("DockyardEvent")))
                {
                    var dockyard = field.GetValue(null);
                    foreach (var handler in field.FieldType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                        handler.SetValue(dockyard, null);
                }
            }
        }

        private void Launch()
        {
            server.Start();
            Scenes.Register();
            Scenes.Open(server.Url);
            // The version check saves the version it gets before anything else is done.
            RunUntil(() => PlayerPrefs.HasKey("GameVersion"));
        }

        // Runs frames until done, giving the server the real time its replies take.
        private static void RunUntil(Func<bool> done)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!done() && DateTime.UtcNow < deadline)
            {
                PlayerLoop.RunFrame();
                Thread.Sleep(5);
            }
            Assert.True(done());
        }

        private static bool Active(string name)
        {
            return Object.FindObjectsOfType<Transform>().Any(t => t.name == name);
        }

        private static GameObject Find(string name)
        {
            return Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;
        }

        private static string Shown(string name)
        {
            return Find(name).GetComponent<Text>().text;
        }

        private static void Click(string name)
        {
            EventSystem.Click(Find(name));
            PlayerLoop.Run(1);
        }

        [Fact]
        public void RemoteDataBringsTheNewsStoryTheSaleAndAnUpToDateVersion()
        {
            Launch();

            Assert.Contains("\"os\":\"LinuxPlayer\"", server.DataRequests.Single());
            Click("NewsBubble");
            Assert.Equal("Welcome", Shown("Title"));
            Assert.Equal("Dismiss", Shown("Label"));
            Assert.False(Active("OutdatedVersion"));

            // The sale starts once the game runs on the server's time.
            RunUntil(() => Promotions.GetPromotion(Promotions.IAP_TIER.TIER_1) != null);
            Assert.Equal("sale-1", Promotions.GetPromotion(Promotions.IAP_TIER.TIER_1).uuid);
            PlayerLoop.Run(2);
            Assert.Matches("^23:59:5[0-9]$", Shown("Timer"));
        }

        [Fact]
        public void AnOutdatedVersionStopsSetupBehindTheBlocker()
        {
            server.Data.Version = "1.1";
            Launch();

            Assert.Equal("This version is outdated. Please update the game to play.", Shown("Message"));
            Assert.Equal(0f, UnityEngine.Time.timeScale);
            Assert.False(PlayerPrefs.HasKey("LatestNews"));
        }

        [Fact]
        public void ATournamentIsEnteredScoredOnTheLeaderboardAndItsRewardCollectedOnce()
        {
            server.Data.EventLength = 40;
            Launch();
            RunUntil(() => Active("TournamentBubble"));
            var game = Assets.Scripts.GameManager.Instance;
            game.prestige();
            Click("TournamentBubble");
            Object.FindObjectsOfType<InputField>().Single().text = "Tester";
            Click("Join");
            game.prestige();
            RunUntil(() => Active("TournamentBubble"));

            // Entered at the prestige; a level passed is sent to the server.
            var entrant = server.Tournaments.Single().Entrants.Single();
            Assert.Equal("Tester", entrant.User.Name);
            var levels = Dorlezo.Management.ManagerPack.GetManager<Dorlezo.Managers.LevelManager>();
            for (var i = 0; i < 1000 && levels.CurrentLevel.LevelNumber < 2; i++)
            {
                EventSystem.Click(Find("AttackInput"));
                PlayerLoop.RunFrame();
            }
            RunUntil(() => entrant.Level == 2);

            Click("TournamentBubble");
            // The slots show once the server's standings come back.
            RunUntil(() => Active("PlayerName") && Shown("PlayerName").Length > 0);
            Assert.Equal("Tester", Shown("PlayerName"));
            Assert.Equal("1st", Shown("Rank"));

            // Once the event is over the reward of the first rank is paid in shards, once.
            PlayerLoop.Run(40);
            RunUntil(() => Active("Leave"));
            Assert.Equal("Collect reward", Shown("Label"));
            var bank = Dorlezo.Managers.Bank.Instance;
            var shards = bank.Alternate;
            var leaderboard = Object.FindObjectsOfType<Leaderboard>().Single();
            EventSystem.Click(Find("Leave"));
            leaderboard.ClaimReward();
            PlayerLoop.Run(5);
            Assert.Equal(shards + 100, bank.Alternate);
        }
    }
}
