/*
 * Grants the assigned reward on demand: Give registers it with RewardManager, then collects it at
 * once by the returned id, passing this object's name and an automatic collection type.
 */
using Assets.Scripts.Rewards;
using Dorlezo.Rewards;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public class GiveReward : MonoBehaviour
    {
        public RewardDefinition reward;

        public void Give()
        {
            int id = RewardManager.RegisterReward(reward, new RewardData(false));
            RewardManager.CollectReward(id, name, true, CollectionType.Automatic);
        }
    }
}
