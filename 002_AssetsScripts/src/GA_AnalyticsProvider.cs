/*
 * Reports game events to Unity Analytics: each reporting method turns its arguments into a
 * CustomEvent call with a fixed event name and a dictionary of named parameters. DungeonComplete
 * is the one method that sends two events. Start caches the player and level managers from
 * ManagerPack; TournamentStart, TournamentEnd and TutorialComplete read prestige and current level
 * from them, so those calls depend on Start having run.
 */
using Dorlezo.GameMath;
using Dorlezo.Managers;
using Dorlezo.Management;
using Dorlezo.Player;
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace Assets.Scripts
{
    public class GA_AnalyticsProvider : Dorlezo.Util.Analytics
    {
        private PlayerManager playerManager;

        private LevelManager levelManager;

        /// <summary>
        /// Must run before TournamentStart, TournamentEnd or TutorialComplete, which dereference
        /// these managers.
        /// </summary>
        public override void Start() {
            this.playerManager = ManagerPack.GetManager<PlayerManager>();
            this.levelManager = ManagerPack.GetManager<LevelManager>();
        }

        /// <summary>
        /// The 00000 custom format pads to at least five digits, so prestige 3 becomes
        /// "prestige_00003"; larger numbers print in full.
        /// </summary>
        private const string PRESTIGE_FORMAT = "prestige_{0:00000}";

        private const string LEVEL_FORMAT = "level_{0:00000}";

        /// <summary>
        /// Used only to build the DungeonComplete event name; level 12 gives "level_00012".
        /// </summary>
        private static string FormattedLevel(int level)
        {
            return string.Format(LEVEL_FORMAT, level);
        }

        private static string FormattedPrestige(int prestige)
        {
            return string.Format(PRESTIGE_FORMAT, prestige);
        }

        public override void TournamentStart()
        {
            Analytics.CustomEvent("tournament start", new Dictionary<string, object>()
            {
                {"prestige", playerManager.PrestigeCount }
            });
        }

        /// <summary>
        /// Rank, reward and opponent count come from the caller, but prestige and level are read
        /// from the managers at the moment of the call, so they show the state when the tournament
        /// ends.
        /// </summary>
        public override void TournamentEnd(int rank, int reward, int opponents)
        {
            Analytics.CustomEvent("tournament end", new Dictionary<string, object>()
            {
                {"prestige", playerManager.PrestigeCount},
                {"level", levelManager.CurrentLevel.LevelNumber},
                {"rank", rank },
                {"reward", reward},
                {"opponents", opponents }
            });
        }

        /// <summary>
        /// BossFailed and BossQuit send the same parameters, and only the event name tells the two
        /// outcomes apart.
        /// </summary>
        public override void BossFailed(int prestige, int level)
        {
            Analytics.CustomEvent("boss failed", new Dictionary<string, object>(){
                {"prestige", prestige},
                {"level", level},
            });
        }

        public override void BossQuit(int prestige, int level)
        {
            Analytics.CustomEvent("boss quit", new Dictionary<string, object>(){
                {"prestige", prestige},
                {"level", level},
            });
        }

        /// <summary>
        /// The first event carries its values in the name: prestige 3 and level 12 give
        /// "dungeon:complete:prestige_00003:level_00012", with no parameters, so each combination
        /// is a distinct event. The second uses a fixed name and passes the values as parameters.
        /// </summary>
        public override void DungeonComplete(int prestige, int dungeon_level)
        {
            Analytics.CustomEvent(
                string.Format(
                    "dungeon:complete:{0}:{1}",
                    FormattedPrestige(prestige),
                    FormattedLevel(dungeon_level)
                )
            );

            Analytics.CustomEvent("dungeon complete", new Dictionary<string, object>()
            {
                {"prestige", prestige},
                {"dungeon level", dungeon_level}
            });
        }

        /// <summary>
        /// Failed and quit events share the same keys, with the stage number stored under "dungeon
        /// stage".
        /// </summary>
        public override void DungeonFailed(int prestige, int dungeon_level, int stage_failed)
        {
            Analytics.CustomEvent("dungeon failed", new Dictionary<string, object>(){
                {"prestige", prestige},
                {"dungeon level", dungeon_level},
                {"dungeon stage", stage_failed}
            });
        }

        public override void DungeonQuit(int prestige, int dungeon_level, int stage_quit)
        {
            Analytics.CustomEvent("dungeon quit", new Dictionary<string, object>(){
                {"prestige", prestige},
                {"dungeon level", dungeon_level},
                {"dungeon stage", stage_quit}
            });
        }

        public override void DungeonStart(int prestige, int dungeon_level)
        {
            Analytics.CustomEvent("dungeon start", new Dictionary<string, object>(){
                {"prestige", prestige},
                {"dungeon level", dungeon_level},
            });
        }

        /// <summary>
        /// The four IAP methods share the item, type and cost keys; premium costs are integers,
        /// while the alternate-currency variants pass a float cost.
        /// </summary>
        public override void IAPSpendPremium(string item_id, string item_type, int cost)
        {
            Analytics.CustomEvent("spend premium", new Dictionary<string, object>(){
                {"item", item_id},
                {"type", item_type},
                {"cost", cost}
            });
        }

        public override void IAPGetPremium(string item_id, string item_type, int cost)
        {
            Analytics.CustomEvent("get premium", new Dictionary<string, object>(){
                {"item", item_id},
                {"type", item_type},
                {"cost", cost}
            });
        }

        public override void IAPSpendAlternate(string item_id, string item_type, float cost)
        {
            Analytics.CustomEvent("spend alternate", new Dictionary<string, object>(){
                {"item", item_id},
                {"type", item_type},
                {"cost", cost}
            });
        }

        public override void IAPGetAlternate(string item_id, string item_type, float cost)
        {
            Analytics.CustomEvent("get alternate", new Dictionary<string, object>(){
                {"item", item_id},
                {"type", item_type},
                {"cost", cost}
            });
        }

        public override void LevelComplete(int prestige, int level, int level_time)
        {
            Analytics.CustomEvent("level complete", new Dictionary<string, object>(){
                {"prestige", prestige},
                {"level", level},
                {"level time", level_time}
            });
        }

        /// <summary>
        /// The event name is "ability level " with a trailing space, so it is recorded apart from
        /// any name without it.
        /// </summary>
        public override void RecordAbilityLevel(string ability_name, int prestige, int max_level)
        {
            Analytics.CustomEvent("ability level ", new Dictionary<string, object>(){
                {"ability name", ability_name},
                {"prestige", prestige},
                {"max level", max_level}
            });
        }

        public override void RecordHeroLevel(string hero_name, int prestige, int max_level)
        {
            Analytics.CustomEvent("hero level", new Dictionary<string, object>(){
                {"prestige", prestige},
                {"hero", hero_name},
                {"max level", max_level}
            });
        }

        /// <summary>
        /// new_prestige goes under "new prestige" and prestige_level under "level"; the shard
        /// totals are passed as BigInteger values.
        /// </summary>
        public override void PlayerPrestige(int new_prestige, int prestige_level, BigInteger levelShards, BigInteger heroShards, bool fullTeam)
        {
            Analytics.CustomEvent("prestige", new Dictionary<string, object>(){
                {"new prestige", new_prestige},
                {"level", prestige_level},
                {"level-shards", levelShards},
                {"hero-shards", heroShards},
                {"full-team", fullTeam}
            });
        }

        /// <summary>
        /// Prestige and level are read from the managers, so Start must have run.
        /// </summary>
        public override void TutorialComplete(string id)
        {
            Analytics.CustomEvent("tutorial-complete", new Dictionary<string, object>(){
                {"tutorial", id},
                {"prestige", playerManager.PrestigeCount},
                {"level", levelManager.CurrentLevel.LevelNumber}
            });
        }

        /// <summary>
        /// The six quest methods send the same parameter set, with max_level stored under the key
        /// "level"; only the event name differs.
        /// </summary>
        public override void QuestAccepted(string group_id, string trigger_type, int prestige, int max_level)
        {
            Analytics.CustomEvent("quest accepted", new Dictionary<string, object>(){
                {"prestige", prestige},
                {"group", group_id},
                {"trigger", trigger_type},
                {"level", max_level}
            });
        }

        public override void QuestCanceled(string group_id, string trigger_type, int prestige, int max_level)
        {
            Analytics.CustomEvent("quest canceled", new Dictionary<string, object>(){
                {"prestige", prestige},
                {"group", group_id},
                {"trigger", trigger_type},
                {"level", max_level}
            });
        }

        public override void QuestCompleted(string group_id, string trigger_type, int prestige, int max_level)
        {
            Analytics.CustomEvent("quest completed", new Dictionary<string, object>(){
                {"prestige", prestige},
                {"group", group_id},
                {"trigger", trigger_type},
                {"level", max_level}
            });
        }

        public override void QuestDiscarded(string group_id, string trigger_type, int prestige, int max_level)
        {
            Analytics.CustomEvent("quest discarded", new Dictionary<string, object>(){
                {"prestige", prestige},
                {"group", group_id},
                {"trigger", trigger_type},
                {"level", max_level}
            });
        }

        public override void QuestFailed(string group_id, string trigger_type, int prestige, int max_level)
        {
            Analytics.CustomEvent("quest failed", new Dictionary<string, object>(){
                {"prestige", prestige},
                {"group", group_id},
                {"trigger", trigger_type},
                {"level", max_level}
            });
        }

        public override void QuestRemoved(string group_id, string trigger_type, int prestige, int max_level)
        {
            Analytics.CustomEvent("quest removed", new Dictionary<string, object>(){
                {"prestige", prestige},
                {"group", group_id},
                {"trigger", trigger_type},
                {"level", max_level}
            });
        }

        /// <summary>
        /// Both the level and player_level are recorded, under "level" and "player level".
        /// </summary>
        public override void UnlockAbility(string ability_name, int prestige, int level, int player_level)
        {
            Analytics.CustomEvent("unlock ability", new Dictionary<string, object>(){
                {"prestige", prestige},
                {"ability", ability_name},
                {"level", level},
                {"player level", player_level}
            });
        }

        public override void UnlockHero(string hero_name, int prestige, int level, int player_level)
        {
            Analytics.CustomEvent("unlock hero", new Dictionary<string, object>(){
                {"prestige", prestige},
                {"hero", hero_name},
                {"level", level},
                {"player level", player_level}
            });
        }

        /// <summary>
        /// The BubbleAction value goes into the dictionary as the enum itself, with no conversion
        /// to a string or number first.
        /// </summary>
        public override void BubbleEvent(string bubble_name, BubbleAction action)
        {
            Analytics.CustomEvent("bubble", new Dictionary<string, object>(){
                {"bubble", bubble_name},
                {"action", action}
            });
        }
    }
}
