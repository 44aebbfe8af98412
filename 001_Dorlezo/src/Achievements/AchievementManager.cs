using System.Collections.Generic;
using System.Linq;
using Dorlezo.Management;
using Dorlezo.Managers;

namespace Dorlezo.Achievements
{
    /// <summary>
    /// Keeps one achievement per definition with the number of tiers collected, saved by
    /// SerializationName. Collecting a reached tier pays its reward in premium and moves on to the
    /// next tier.
    /// </summary>
    public class AchievementManager : Manager<AchievementManagerState, IManagerData>
    {
        private readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

        public IEnumerable<Achievement> Achievements { get { return achievements.Values; } }

        public int CollectableCount
        {
            get { return achievements.Values.Count(a => a.Status == AchievementStatus.Waiting); }
        }

        /// <summary>
        /// Loading a definition again returns the achievement loaded first.
        /// </summary>
        public Achievement LoadDefinition(IAchievementDefinition definition)
        {
            Achievement achievement;
            if (!achievements.TryGetValue(definition.SerializationName, out achievement))
            {
                int stateNumber;
                State.StateNumbers.TryGetValue(definition.SerializationName, out stateNumber);
                achievement = new Achievement(definition, stateNumber);
                achievements.Add(definition.SerializationName, achievement);
            }
            return achievement;
        }

        /// <summary>
        /// Does nothing unless the achievement's current tier is reached.
        /// </summary>
        public void CollectAchievement(Achievement achievement)
        {
            if (achievement.Status != AchievementStatus.Waiting)
                return;
            Bank.Instance.addPremium(achievement.CurrentState.Reward, "achievement", achievement.Definition.SerializationName);
            achievement.NextState();
            State.StateNumbers[achievement.Definition.SerializationName] = achievement.StateNumber;
        }

        internal override string Key { get { return "Achievements"; } }
    }

    public class AchievementManagerState : ManagerState
    {
        public Dictionary<string, int> StateNumbers { get; private set; }

        internal override void InitialSetup()
        {
            StateNumbers = new Dictionary<string, int>();
        }
    }
}
