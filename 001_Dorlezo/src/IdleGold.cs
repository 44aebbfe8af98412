/*
 * Grants gold for time spent offline. While connected, losing the connection or a game save takes
 * a snapshot of the current gold per second and the server time. When a connection returns, the
 * gold earned over the time away goes into a stash, the snapshot is cleared, and listeners receive
 * the new stash total. The rate comes from the current level: the damage per second of unlocked,
 * living heroes divided by enemy health, times the level's gold value.
 */
namespace Dorlezo
{
    using Dorlezo.Balance;
    using Dorlezo.GameMath;
    using Dorlezo.Heros;
    using Dorlezo.Managers;
    using Dorlezo.Management;
    using Dorlezo.Timing;
    using Dorlezo.Util;
    using Dorlezo.Util.LitJson;
    using System;
    using System.Linq;

    public class IdleGold : Manager<IdleGoldState, IIdleGoldData>
    {
        public static readonly DockyardEvent<BigInteger> OnIdleGoldLoaded = new DockyardEvent<BigInteger>();

        /// <summary>
        /// Snapshots need a server time, so game saves take one only while connected; loading waits
        /// for a connection or for the first connection.
        /// </summary>
        internal override void PostLoad()
        {
            Time.ServerConnectionLost.Event += SaveIdleGold;
            Time.ServerConnected.Event += TryLoadIdleGold;
            Time.OnFirstConnected += TryLoadIdleGold;
            GameManager.m_game_save.Event += () => { if (Time.HasConnection) SaveIdleGold(); };
        }

        public void TryLoadIdleGold()
        {
            // Loads at most once per snapshot, because LoadIdleGold clears Saved.
            if (State.Saved && Time.HasConnection)
            {
                LoadIdleGold();
            }
        }

        private void LoadIdleGold()
        {
            // Asserts that the server clock has moved past the save time.
            Assert.True(Time.ServerNow > State.SaveTime, "Oi you wanker quit cheating.");
            BigInteger gold = CalculateCollectableGold();
            State.Stash += gold;
            State.GoldPerSecond = 0;
            State.SaveTime = DateTime.MinValue;
            State.Saved = false;
            // The event carries the whole stash, which may include earlier unconsumed gold, and
            // fires only when this load added some.
            if (gold > 0)
            {
                OnIdleGoldLoaded.Fire(State.Stash);
            }
        }

        public void ConsumeIdleGold()
        {
            State.Stash = 0;
        }

        private void SaveIdleGold()
        {
            double gps = CalculateCurrentGPS();
            State.GoldPerSecond = gps;
            State.SaveTime = Time.ServerNow;
            State.Saved = true;
        }

        private BigInteger CalculateCollectableGold()
        {
            TimeSpan timeAway = Time.ServerNow - State.SaveTime;
            double seconds = timeAway.TotalSeconds;
            // An absence shorter than 30 seconds earns nothing.
            if (seconds < 30f)
            {
                return 0;
            }

            return CalculateGoldAfterTime(seconds);
        }

        public BigInteger CalculateGoldAfterTime(double timeAway, bool currentGPS = false)
        {
            double gps = currentGPS ? CalculateCurrentGPS() : State.GoldPerSecond;
            // Time away is capped at Data.MaximumTime. Below 50 gold per second the product is
            // computed as a double, so 2 gold per second over 100 seconds gives 200; from 50 up,
            // the rate becomes a BigInteger and is scaled by the seconds.
            timeAway = Math.Min(timeAway, Data.MaximumTime.TotalSeconds);
            if (gps < 50f)
            {
                double amount = gps * timeAway;
                return new BigInteger(amount);
            }
            else
            {
                BigInteger big = new BigInteger(gps);
                return BigInteger.MultiplyFloating(big, timeAway);
            }
        }

        /// <summary>
        /// Kills per second is damage per second over enemy health: 500 DPS against 1000 health
        /// gives 0.5 kills, and with a gold value of 40 that makes 20 gold per second.
        /// </summary>
        private double CalculateCurrentGPS()
        {
            Assert.True(Time.ServerNow > new System.DateTime(2015, 1, 1));
            LevelManager lm = ManagerPack.GetManager<LevelManager>();
            BigInteger mydps = CalculateCurrentDPS();

            BigInteger enemyHealth = lm.CurrentLevel.EnemyHealth;
            double killsPerSecond = mydps.Value / enemyHealth.Value;
            return lm.CurrentLevel.GoldValue.Value * killsPerSecond;
        }

        /// <summary>
        /// Sums the damage of unlocked, living heroes straight from HeroManager rather than reading
        /// its cached HeroDPS.
        /// </summary>
        private BigInteger CalculateCurrentDPS()
        {
            var hm = ManagerPack.GetManager<HeroManager>();
            IHero[] heros = hm.Heros;
            return heros
                .Where(h => h.IsUnlocked && h.State.Alive)
                .Aggregate((BigInteger)0, (BigInteger current, IHero h) => current + h.DamagePerSecond);
        }

        internal override string Key { get { return "idle-gold"; } }

        /// <summary>
        /// Clears the stash and any pending snapshot, so no offline gold carries across a prestige.
        /// </summary>
        internal override void Prestige()
        {
            base.Prestige();
            State.Stash = 0;
            State.Saved = false;
        }
    }

    public class IdleGoldState : ManagerState
    {
        [SerializeField]
        internal DateTime SaveTime
        {
            get;
            set;
        }

        [SerializeField]
        internal double GoldPerSecond
        {
            get;
            set;
        }

        [SerializeField]
        internal bool Saved
        {
            get;
            set;
        }

        [SerializeField]
        internal BigInteger Stash
        {
            get;
            set;
        }

        /// <summary>
        /// Saved and SaveTime keep their language defaults, false and DateTime.MinValue.
        /// </summary>
        internal override void InitialSetup()
        {
            Stash = 0;
            GoldPerSecond = 0;
        }
    }
}
