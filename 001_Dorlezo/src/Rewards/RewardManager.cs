/*
 * Singleton registry of live rewards keyed by integer IDs issued from a counter kept in the saved
 * state. RegisterReward issues the ID, attaches the definition to the data and has the definition
 * build the Reward. On start, each saved reward's type is swapped for the current data's type with
 * the same GUID, and PostLoad then refreshes every reward's value. The static droppers set through
 * SetDroppers are what the currency rewards use for any collection that is not INSTANT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NordeVex.Encryption;
using Dorlezo.GameMath;
using Dorlezo.Management;
using Dorlezo.Util;

namespace Dorlezo.Rewards
{
	public class RewardManager : ManagerSingleton<RewardManagerState, IRewardManagerData, RewardManager>
	{
        public RewardManager() {}

        protected override void Start()
        {
            base.Start();
            foreach(var reward in State.rewards.Values)
            {
                var serialized_type = reward.Data.Definition.Type;
                // Saved types are matched to current ones by GUID; a saved GUID with no match
                // fails the assertion, naming the type.
                IRewardTypeDefinition type = Data.Types.FirstOrDefault(rt => rt.GUID == serialized_type.GUID);
                Assert.NotNull(type, "Unable to match type with " + serialized_type.Name + ":" + serialized_type.GUID);

                reward.Data.Definition.Type = type;
            }
        }


        public static int RegisterReward(IRewardDefinition rewardDefinition, RewardData data)
        {
            // Pre-increment from the stored counter, so a new save issues 1 first, and a removed
            // reward's ID is not issued again while the counter keeps growing.
            int id = ++Instance.State.currentID;
            
            data.Definition = rewardDefinition;
            if (Instance.State.rewards.ContainsKey(id))
                throw new Exception("State already contained ID " + id);

            // The definition is attached to the data before CreateReward, so the new reward can
            // read it from its data.
            var reward = rewardDefinition.CreateReward(data);
            Instance.State.rewards.Add(id, reward);

            return id;
        }

        /// <summary>
        /// Null until SetDroppers is called; collecting a currency reward by any type other than
        /// INSTANT goes through one of these.
        /// </summary>
        internal static IDropper<BigInteger> m_gold_dropper;
        internal static IDropper<ProtectedInt> m_premium_dropper;
        internal static IDropper<BigInteger> m_alternate_dropper;

        public static void SetDroppers(IDropper<BigInteger> gold, IDropper<ProtectedInt> prem, IDropper<BigInteger> alt)
        {
            m_gold_dropper = gold;
            m_premium_dropper = prem;
            m_alternate_dropper = alt;
        }

        internal override void PostLoad()
        {
            foreach (var reward in State.rewards)
            {
                reward.Value.UpdateRewardValue();
            }
        }

        public static void FreezeReward(int id)
        {
            // An unknown ID is logged by GetReward and then ignored.
            var reward = GetReward(id);
            if(reward != null)
            {
                reward.FreezeReward();
            }
        }

        public static Reward GetReward(int id)
        {
            // A missing ID is written to the console and yields null rather than an exception.
            if(!Instance.State.rewards.TryGetValue(id, out Reward r))
            {
                Console.WriteLine("ERROR: Unable to find reward under ID "+id);
                return null;
            }
            return r;
        }
        /// <summary>
        /// The reward is collected and then, by default, removed from the registry; passing false
        /// for remove keeps it. An unknown ID returns without collecting.
        /// </summary>
        public static void CollectReward(int id, string itemID, bool remove = true, CollectionType collection_type = CollectionType.AUTO)
        {
            var reward = GetReward(id);
            if (reward == null)
            {
                return;
            }
            reward.CollectReward(collection_type, itemID);
            if (remove)
            {
                RemoveReward(id);
            }
        }

        public static void RemoveReward(int id)
        {
            // Removing an ID that is not present does nothing.
            Instance.State.rewards.Remove(id);
        }

        internal override string Key { get { return "Rewards"; } }
    }

    public class RewardManagerState : ManagerState
    {
        public Dictionary<int, Reward> rewards;
        /// <summary>
        /// The last issued ID; it lives in the saved state so IDs continue from where a save left
        /// off.
        /// </summary>
        public int currentID = 0;

        public RewardManagerState() { }

        internal override void InitialSetup()
        {
            rewards = new Dictionary<int, Reward>();
        }
    }
}
