/*
 * Asset, created from the Data/Dungeon menu, that holds a dungeon's sprite, description and reward
 * definitions and exposes them through IDungeonData.
 */
using Assets.Scripts.Rewards;
using Assets.Scripts.Utilities;
using Dorlezo.Levels;
using Dorlezo.Levels.Dungeons;
using Dorlezo.Rewards;
using UnityEngine;

namespace Assets.Scripts.Dungeons
{
    [CreateAssetMenu(menuName = "Data/Dungeon")]
    public class DungeonDefinition : SerializableObject, IDungeonData
    {
        [SerializeField]
        private Sprite m_sprite;
        [SerializeField]
        private string m_description;
        [SerializeField]
        private RewardDefinition[] m_reward_defs;

        public Sprite Sprite
        {
            get { return m_sprite; }
        }

        public string Description
        {
            get { return m_description; }
        }

        /// <summary>
        /// Returns the serialized RewardDefinition array itself, viewed as IRewardDefinition[], not
        /// a copy.
        /// </summary>
        public IRewardDefinition[] Rewards
        {
            get { return m_reward_defs; }
        }

        /// <summary>
        /// Virtual, so a subclass can build another Level type; this one builds a plain Dungeon for
        /// the given number.
        /// </summary>
        public virtual Level createDungeon(int level_number)
        {
            return new Dungeon(level_number);
        }
    }
}
