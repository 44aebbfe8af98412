/*
 * RewardTile holds one reward row's shard and rank texts. On each enable, RewardsUi fills its
 * tiles from the reward brackets in the stored tournament record. Tiles beyond the bracket count
 * are hidden, and nothing changes when no record is stored.
 */
using UnityEngine;
using UnityEngine.UI;
using NordeVex.Encryption;

namespace Assets.Scripts.Tournaments
{
    public class RewardTile : MonoBehaviour
    {
        [SerializeField] private Text shards;

        public Text Shards
        {
            get
            {
                return shards;
            }
        }

        [SerializeField] private Text level;
        public Text Level
        {
            get
            {
                return level;
            }
        }
    }

    public class RewardsUi : MonoBehaviour
    {
        [SerializeField] private RewardTile[] tiles;

        private void OnEnable()
        {
            var text = Encryption.ReadEncrypted<string>(Tournaments.Instance.RewardsKey, null);
            if (!string.IsNullOrEmpty(text))
            {
                var tournament = JsonUtility.FromJson<Tournaments.TournamentId>(text);
                var rewards = tournament.rewards;
                // levelIndex holds the previous bracket's maxRank, starting at 1, so a tile shows
                // a range only when it spans more than one rank. For example, maxRanks 1, 3, 10
                // give "rank 1", "rank 2-3", "rank 4-10".
                var levelIndex = 1;
                for (int i = 0; i < tiles.Length; i++)
                {
                    var tile = tiles[i];
                    if (i >= rewards.Length)
                    {
                        tile.gameObject.SetActive(false);
                        continue;
                    }

                    tile.gameObject.SetActive(true);
                    var reward = rewards[i];
                    string levelString = string.Empty + reward.maxRank;
                    if (levelIndex < reward.maxRank-1)
                    {
                        levelString = levelIndex+1 + "-" + levelString;
                    }
                    tile.Level.text = "rank " + levelString;
                    tile.Shards.text = string.Empty + reward.shards;
                    levelIndex = reward.maxRank;
                }
            }
        }
    }
}
