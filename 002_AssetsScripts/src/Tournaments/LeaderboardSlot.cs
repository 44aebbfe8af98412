/*
 * Holds one leaderboard row's UI elements, assigned in the inspector and exposed read-only, so
 * Leaderboard can write rank, name, level, flag and background color into a reused row.
 */
using Assets.Scripts.Effects;
using Dorlezo.GameMath;
using Dorlezo.Management;
using Dorlezo.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Tournaments
{
    public class LeaderboardSlot : MonoBehaviour
    {
        /// <summary>
        /// Leaderboard writes the rank with its ordinal suffix here, e.g. "2nd".
        /// </summary>
        [SerializeField] private Text rank;

        public Text Rank
        {
            get
            {
                return rank;
            }
        }

        [SerializeField] private Text playerName;
        public Text PlayerName
        {
            get
            {
                return playerName;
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

        [SerializeField] private Image levelImage;
        public Image LevelImage
        {
            get
            {
                return levelImage;
            }
        }

        [SerializeField] private Image countryImage;
        public Image CountryImage
        {
            get
            {
                return countryImage;
            }
        }

        [SerializeField] private Image background;
        public Image Background
        {
            get
            {
                return background;
            }
        }
    }
}
