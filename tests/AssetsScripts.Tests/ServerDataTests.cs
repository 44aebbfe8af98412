using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts;
using Assets.Scripts.Tournaments;
using NordeVex.Promotions;
using NordeVex.Versions;
using UnityEngine;
using Xunit;
using Time = Dorlezo.Timing.Time;

namespace AssetsScripts.Tests
{
    /// <summary>
    /// The scripts that take what the game server sends: the version check, the sales and the
    /// tournaments.
    /// </summary>
    [Collection("unity")]
    public class ServerDataTests : UnityTest
    {
        private static readonly DateTime Noon = new DateTime(2020, 1, 1, 12, 0, 0);

        // Runs the test with the game's data loaded and the game started, as when the server's
        // sales come.
        private static void WhileStarted(Action test)
        {
            var flags = BindingFlags.Static | BindingFlags.NonPublic;
            var fields = new[] { typeof(RemoteDataLoader).GetField("started", flags), typeof(GameManager).GetField("started", flags) };
            var before = fields.Select(f => f.GetValue(null)).ToArray();
            try
            {
                foreach (var field in fields)
                    field.SetValue(null, true);
                test();
            }
            finally
            {
                for (var i = 0; i < fields.Length; i++)
                    fields[i].SetValue(null, before[i]);
            }
        }

        private static void Receive(Promotions promotions, string uuid)
        {
            promotions.receiveData(new List<Promotion> { new Promotion { tier = 1, duration = 60, value = 50, uuid = uuid } });
        }

        private static Promotions Sales()
        {
            new Dorlezo.Managers.GameManager(DataList(), false);
            return new GameObject("Promotions").AddComponent<Promotions>();
        }

        [Fact]
        public void ASaleThatRanOutIsNotStartedAgainWhileTheServerKeepsSendingIt()
        {
            var promotions = Sales();
            WhileStarted(() =>
            {
                Receive(promotions, "sale-1");
                Time.Init(Noon.AddMinutes(2), 0);
                Receive(promotions, "sale-1");
                Receive(promotions, "sale-1");
            });
            Assert.Null(Promotions.GetPromotion(Promotions.IAP_TIER.TIER_1));
        }

        [Fact]
        public void ANewSaleForATierReplacesTheStoredOneThatRanOut()
        {
            var promotions = Sales();
            WhileStarted(() =>
            {
                Receive(promotions, "sale-1");
                Time.Init(Noon.AddMinutes(2), 0);
                Receive(promotions, "sale-2");
            });
            Assert.Equal("sale-2", Promotions.GetPromotion(Promotions.IAP_TIER.TIER_1).uuid);
        }

        [Fact]
        public void OnlyTheFirstVersionCheckOutlivesItsScene()
        {
            var persistent = typeof(GameObject).GetField("m_DontDestroyOnLoad", BindingFlags.Instance | BindingFlags.NonPublic);
            var first = new GameObject("ForceUpdate").AddComponent<ForceUpdate>();
            var again = new GameObject("ForceUpdate").AddComponent<ForceUpdate>();
            Assert.True((bool)persistent.GetValue(first.gameObject));
            Assert.False((bool)persistent.GetValue(again.gameObject));
        }

        private static Tournaments TournamentsObject(string url)
        {
            Tournaments tournaments = null;
            PlayerLoop.Deferred(() =>
            {
                tournaments = new GameObject("Tournaments").AddComponent<Tournaments>();
                Set(tournaments, "url", url);
                Set(tournaments, "tournamentBubble", new GameObject("TournamentBubble"));
                foreach (var key in new[] { "currentEventKey", "lastEventKey", "rewardsKey", "endTimeKey", "claimedRewardsKey", "userKey", "tournamentKey", "canSendKey" })
                    Set(tournaments, key, "tournament-" + key);
            });
            return tournaments;
        }

        // A server whose every reply is empty, as an error page without a body is.
        [Fact]
        public void AnEmptyReplyToTheRunningCheckStillLetsThePollStart()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var requests = 0;
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        Interlocked.Increment(ref requests);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            });
            try
            {
                new Dorlezo.Managers.GameManager(DataList(), false);
                PlayerPrefs.SetString("tournament-tournamentKey", "tournament-1");
                WhileStarted(() => TournamentsObject("http://127.0.0.1:" + port + "/tournament"));
                var deadline = DateTime.UtcNow.AddSeconds(10);
                while (requests < 2 && DateTime.UtcNow < deadline)
                {
                    PlayerLoop.RunFrame();
                    Thread.Sleep(5);
                }
                // The running check, then the first poll.
                Assert.Equal(2, requests);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void TheRewardsPanelOpensAfterATournamentEnded()
        {
            Tournaments tournaments = null;
            WhileStarted(() => tournaments = TournamentsObject(""));
            tournaments.EndTournament(true);
            PlayerLoop.Deferred(() => Set(new GameObject("Rewards").AddComponent<RewardsUi>(), "tiles", new RewardTile[0]));
            Assert.DoesNotContain(PlayerLoop.TakeLog(), line => line.StartsWith("Exception"));
        }
    }
}
