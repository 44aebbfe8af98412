using Dorlezo.GameMath;

namespace Dorlezo.Util
{
    /// <summary>
    /// The analytics sink the game reports to. Until a provider is registered, Instance is one that
    /// records nothing.
    /// </summary>
    public abstract class Analytics
    {
        public enum BubbleAction
        {
            Shown,
            Clicked
        }

        private static Analytics instance;

        public static Analytics Instance
        {
            get
            {
                // Created lazily, so Instance is never null.
                if (instance == null)
                    instance = new NoAnalytics();
                return instance;
            }
        }

        /// <summary>
        /// Replaces the current sink, even one already handed out; any reference kept to the old
        /// sink stays in use.
        /// </summary>
        public static void RegisterAnalyticsProvider<T>() where T : Analytics, new()
        {
            instance = new T();
        }

        /// <summary>
        /// Called once the managers exist.
        /// </summary>
        public virtual void Start() { }

        public abstract void TournamentStart();
        public abstract void TournamentEnd(int rank, int reward, int opponents);
        public abstract void BossFailed(int prestige, int level);
        public abstract void BossQuit(int prestige, int level);
        public abstract void DungeonComplete(int prestige, int dungeon_level);
        public abstract void DungeonFailed(int prestige, int dungeon_level, int stage_failed);
        public abstract void DungeonQuit(int prestige, int dungeon_level, int stage_quit);
        public abstract void DungeonStart(int prestige, int dungeon_level);
        /// <summary>
        /// Bank reports every premium and alternate add or consume here. Premium goes as an int,
        /// alternate narrowed to float.
        /// </summary>
        public abstract void IAPSpendPremium(string item_id, string item_type, int cost);
        public abstract void IAPGetPremium(string item_id, string item_type, int cost);
        public abstract void IAPSpendAlternate(string item_id, string item_type, float cost);
        public abstract void IAPGetAlternate(string item_id, string item_type, float cost);
        public abstract void LevelComplete(int prestige, int level, int level_time);
        public abstract void RecordAbilityLevel(string ability_name, int prestige, int max_level);
        public abstract void RecordHeroLevel(string hero_name, int prestige, int max_level);
        public abstract void PlayerPrestige(int new_prestige, int prestige_level, BigInteger levelShards, BigInteger heroShards, bool fullTeam);
        /// <summary>
        /// The tutorial tracker calls this once per tutorial, with the definition key.
        /// </summary>
        public abstract void TutorialComplete(string id);
        public abstract void QuestAccepted(string group_id, string trigger_type, int prestige, int max_level);
        public abstract void QuestCanceled(string group_id, string trigger_type, int prestige, int max_level);
        public abstract void QuestCompleted(string group_id, string trigger_type, int prestige, int max_level);
        public abstract void QuestDiscarded(string group_id, string trigger_type, int prestige, int max_level);
        public abstract void QuestFailed(string group_id, string trigger_type, int prestige, int max_level);
        public abstract void QuestRemoved(string group_id, string trigger_type, int prestige, int max_level);
        public abstract void UnlockAbility(string ability_name, int prestige, int level, int player_level);
        public abstract void UnlockHero(string hero_name, int prestige, int level, int player_level);
        public abstract void BubbleEvent(string bubble_name, BubbleAction action);

        /// <summary>
        /// Every method is empty, so callers can report without checking for a provider.
        /// </summary>
        private sealed class NoAnalytics : Analytics
        {
            public override void TournamentStart() { }
            public override void TournamentEnd(int rank, int reward, int opponents) { }
            public override void BossFailed(int prestige, int level) { }
            public override void BossQuit(int prestige, int level) { }
            public override void DungeonComplete(int prestige, int dungeon_level) { }
            public override void DungeonFailed(int prestige, int dungeon_level, int stage_failed) { }
            public override void DungeonQuit(int prestige, int dungeon_level, int stage_quit) { }
            public override void DungeonStart(int prestige, int dungeon_level) { }
            public override void IAPSpendPremium(string item_id, string item_type, int cost) { }
            public override void IAPGetPremium(string item_id, string item_type, int cost) { }
            public override void IAPSpendAlternate(string item_id, string item_type, float cost) { }
            public override void IAPGetAlternate(string item_id, string item_type, float cost) { }
            public override void LevelComplete(int prestige, int level, int level_time) { }
            public override void RecordAbilityLevel(string ability_name, int prestige, int max_level) { }
            public override void RecordHeroLevel(string hero_name, int prestige, int max_level) { }
            public override void PlayerPrestige(int new_prestige, int prestige_level, BigInteger levelShards, BigInteger heroShards, bool fullTeam) { }
            public override void TutorialComplete(string id) { }
            public override void QuestAccepted(string group_id, string trigger_type, int prestige, int max_level) { }
            public override void QuestCanceled(string group_id, string trigger_type, int prestige, int max_level) { }
            public override void QuestCompleted(string group_id, string trigger_type, int prestige, int max_level) { }
            public override void QuestDiscarded(string group_id, string trigger_type, int prestige, int max_level) { }
            public override void QuestFailed(string group_id, string trigger_type, int prestige, int max_level) { }
            public override void QuestRemoved(string group_id, string trigger_type, int prestige, int max_level) { }
            public override void UnlockAbility(string ability_name, int prestige, int level, int player_level) { }
            public override void UnlockHero(string hero_name, int prestige, int level, int player_level) { }
            public override void BubbleEvent(string bubble_name, BubbleAction action) { }
        }
    }
}
