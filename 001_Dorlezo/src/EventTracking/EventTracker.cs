using System;
using System.Collections.Generic;
using System.Linq;
using Dorlezo.EventTracking.Triggers;
using Dorlezo.GameMath;
using Dorlezo.Managers;

namespace Dorlezo.EventTracking
{
    /// <summary>
    /// Follows triggers for their subscribers. While a trigger may count (IsAvailable, and at the
    /// highest level reached if MaxLevelRequired) the game's events add to its progress; every
    /// PollingPeriod its condition is checked, and when met it fires once. After its maximum
    /// number of firings (scaled by Difficulty if so set, at least one) it concludes and is
    /// dropped. Subscribing again under a key replaces that key's trigger.
    /// </summary>
    public static partial class EventTracker
    {
        private static readonly Dictionary<string, Tracker> trackers = new Dictionary<string, Tracker>();

        /// <summary>
        /// triggered counts the firings that happened before, e.g. in an earlier session.
        /// </summary>
        public static void Subscribe(string key, IEventTriggerData data, Action onTrigger, Action onConclude, int triggered = 0)
        {
            HookGame();
            trackers[key] = new Tracker(data, onTrigger, onConclude, triggered);
        }

        /// <summary>
        /// A new game starts with no trigger followed.
        /// </summary>
        internal static void Reset()
        {
            trackers.Clear();
        }

        public static void Unsubscribe(string key)
        {
            trackers.Remove(key);
        }

        /// <summary>
        /// Checks the triggers whose polling period has passed.
        /// </summary>
        public static void Update(float deltaTime)
        {
            foreach (var pair in trackers.ToArray())
            {
                if (pair.Value.Poll(deltaTime) && trackers.ContainsKey(pair.Key) && trackers[pair.Key] == pair.Value)
                    trackers.Remove(pair.Key);
            }
        }

        /// <summary>
        /// Adds to the progress of every counting trigger the amount the event is worth to it.
        /// </summary>
        private static void Count(Func<IEventTriggerData, double> amount)
        {
            foreach (var tracker in trackers.Values.ToArray())
            {
                if (tracker.Counting)
                    tracker.Progress += amount(tracker.Data);
            }
        }

        private class Tracker
        {
            private readonly Action onTrigger;
            private readonly Action onConclude;
            private int triggered;
            private float sincePoll;
            private int heroLevels;

            internal Tracker(IEventTriggerData data, Action onTrigger, Action onConclude, int triggered)
            {
                Data = data;
                this.onTrigger = onTrigger;
                this.onConclude = onConclude;
                this.triggered = triggered;
                if (data is IHeroLevelData)
                    heroLevels = HeroLevels();
            }

            internal IEventTriggerData Data { get; private set; }

            internal double Progress { get; set; }

            internal bool Counting
            {
                get
                {
                    if (!Data.IsAvailable())
                        return false;
                    var levels = GameManager.Instance.LevelManager;
                    return !Data.MaxLevelRequired || levels.CurrentLevel.LevelNumber >= levels.MaxLevel.LevelNumber;
                }
            }

            private int MaximumTriggers
            {
                get
                {
                    if (!Data.DifficultyAffectsTriggerCount)
                        return Data.MaximumTriggers;
                    return Math.Max(1, (int)Math.Ceiling(Data.MaximumTriggers * Data.Difficulty));
                }
            }

            /// <summary>
            /// The progress one firing takes: a count, an amount of gold, or one boss.
            /// </summary>
            private double Goal
            {
                get
                {
                    if (Data is IEnemiesKilledData) return ((IEnemiesKilledData)Data).EnemyCount;
                    if (Data is IGoldAcquiredData) return ((IGoldAcquiredData)Data).TargetGold.Value;
                    if (Data is IHeroLevelData) return ((IHeroLevelData)Data).LevelCount;
                    if (Data is ILevelBeatenData) return ((ILevelBeatenData)Data).LevelCount;
                    if (Data is IUseAbilityData) return ((IUseAbilityData)Data).UseCounts;
                    return 1;
                }
            }

            /// <summary>
            /// True when the trigger has concluded.
            /// </summary>
            internal bool Poll(float deltaTime)
            {
                sincePoll += deltaTime;
                if (sincePoll < Data.PollingPeriod)
                    return false;
                sincePoll = 0;

                if (Data is IHeroLevelData)
                {
                    int levels = HeroLevels();
                    if (Counting && levels > heroLevels)
                        Progress += levels - heroLevels;
                    heroLevels = levels;
                }
                if (triggered < MaximumTriggers && Counting && Met())
                {
                    triggered++;
                    onTrigger();
                }
                if (triggered < MaximumTriggers)
                    return false;
                onConclude();
                return true;
            }

            private bool Met()
            {
                var balance = Data as IBalanceData;
                if (balance != null)
                    return balance.Target.CanAfford;
                double goal = Math.Max(Goal, 1);
                if (Progress < goal)
                    return false;
                Progress -= goal;
                return true;
            }
        }
    }
}
