/*
 * Shows the tournament leaderboard. On enable it reads the stored tournament record for the end
 * time and starts a countdown that ticks each second, and it fetches standings if a tournament id
 * exists. CheckLeaderboard sends a GET built by Craptography.Query, parses the JSON, fills up to
 * 50 pre-made slots with tie-aware ranks and shows the player's own row at the bottom. The leave
 * button appears once the server reports the tournament stopped, and its text depends on whether
 * the player's rank falls in a reward bracket. ClaimReward pays that bracket's shards and ends the
 * tournament.
 */
using Assets.Scripts.Effects;
using Assets.Scripts.Shop;
using NordeVex.Encryption;
using Dorlezo;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.Player;
using Dorlezo.Timing;
using Dorlezo.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Time = Dorlezo.Timing.Time;

namespace Assets.Scripts.Tournaments
{
    public class Leaderboard : MonoBehaviour
    {
        [Serializable]
        public class LeaderboardPlayer
        {
            public bool isMe;
            public string country;
            public string name;
            public int level;
        }

        /// <summary>
        /// Parsed by JsonUtility, so the field names must match the server's JSON keys; myRank of
        /// -1 means the player has no bottom row.
        /// </summary>
        public class LeaderboardResponse
        {
            public bool isRunning;
            public bool doesNotExist;
            public LeaderboardPlayer[] players;
            public int myRank;
            public string myCountry;
        }

        [SerializeField] private GameObject leaveButton;
        [SerializeField] private Text leaveButtonText;
        [SerializeField] private string noRewardText;
        [SerializeField] private string rewardText;

        [SerializeField] private string leaderboardUrl;

        [SerializeField] private GameObject leaderboardSlotPrefab;
        [SerializeField] private Transform leaderboardSlotParent;

        [SerializeField] private Transform dotSerparator;
        [SerializeField] private LeaderboardSlot bottomSlot;

        [SerializeField] private List<Sprite> countrySprites;
        /// <summary>
        /// Set by SetTopPlayers when the player appears in the list and then overwritten by the
        /// server's myRank; used for the reward bracket and analytics.
        /// </summary>
        private int myRank;
        private Dictionary<string, Sprite> countryNameToFlag;
        private List<LeaderboardSlot> leaderboardSlots;

        [SerializeField] private Text timer;
        private DateTime endTime;
        private Coroutine countdownCoroutine;
        private int numberOfPlayers;

        /// <summary>
        /// The last two digits are checked first so 11–13 get "th", e.g. 111 gives "111th", 22
        /// gives "22nd", 103 gives "103rd".
        /// </summary>
        private string GetNumberSuffix(int number)
        {
            var lastTwoDigits = number % 100;
            switch (lastTwoDigits)
            {
                case 11:
                case 12:
                case 13:
                    return "th";
            }

            var lastDigit = number % 10;
            switch (lastDigit)
            {
                case 1:
                    return "st";
                case 2:
                    return "nd";
                case 3:
                    return "rd";
                default:
                    return "th";
            }
        }

        /// <summary>
        /// Expects a non-empty list ordered by level, highest first. Ranks are dense: equal levels
        /// share a rank and the next lower level gets the next number, e.g. levels 30, 30, 28 give
        /// 1st, 1st, 2nd. Slots past the list are hidden, and numberOfPlayers counts every player
        /// even beyond 50 slots.
        /// </summary>
        private void SetTopPlayers(List<LeaderboardPlayer> players)
        {
            int currentLevel = players[0].level;
            int currentRank = 1;
            for (int i = 0; i < leaderboardSlots.Count; i++)
            {
                if (i >= players.Count)
                {
                    leaderboardSlots[i].gameObject.SetActive(false);
                    continue;
                }

                if (players[i].level < currentLevel)
                {
                    currentLevel = players[i].level;
                    currentRank++;
                }

                leaderboardSlots[i].gameObject.SetActive(true);
                var slot = leaderboardSlots[i];
                var player = players[i];
                if (player.isMe)
                {
                    myRank = currentRank;
                }

                SetSlotText(slot, player.name, currentRank, player.level, player.country, player.isMe);
            }

            numberOfPlayers = players.Count;
        }

        private void SetSlotText(LeaderboardSlot slot, string playerName, int rank, int level, string countryCode, bool isMe)
        {
            slot.Level.text = string.Empty + level;
            slot.PlayerName.text = playerName;
            slot.Rank.text = string.Empty + rank + GetNumberSuffix(rank);
            // Flags are keyed by sprite name from Awake; an unknown code makes the image
            // transparent so a reused slot shows no old flag.
            if (countryNameToFlag.ContainsKey(countryCode))
            {
                slot.CountryImage.color = Color.white;
                slot.CountryImage.sprite = countryNameToFlag[countryCode];
            }
            else
            {
                slot.CountryImage.color = Color.clear;
            }

            if (isMe)
            {
                slot.Background.color = new Color(1f, 1f, 0.75f);
            }
        }

        private IEnumerator CheckLeaderboard()
        {
            // OnEnable runs before Start on the first enable, so waiting one frame lets Start
            // create the slots that SetTopPlayers fills.
            yield return null;
            var userId = Tournaments.Instance.GetUserId();
            var tournamentId = Tournaments.Instance.GetTournamentId();
            if (string.IsNullOrEmpty(tournamentId))
            {
                yield break;
            }

            Dictionary<string, string> args = new Dictionary<string, string>()
            {
                {"playerId", userId },
                {"tournamentId", tournamentId },
                {"key", "leaderboard-query" }
            };
            UnityWebRequest www = UnityWebRequest.Get(Craptography.Query(leaderboardUrl, args));
            yield return www.Send();
            // Network errors and unparsable replies end quietly, leaving the UI as it was.
            if (www.isError)
            {
                yield break;
            }

            var response = JsonUtility.FromJson<LeaderboardResponse>(www.downloadHandler.text);
            if (response == null)
            {
                yield break;
            }

            if (response.doesNotExist)
            {
                Tournaments.Instance.EndTournament(true);
                yield break;
            }

            // Countdown keeps polling until this button turns active, so a stopped tournament is
            // what ends its loop.
            leaveButton.SetActive(!response.isRunning);
            if (leaveButton.activeInHierarchy)
            {
                var tournament = JsonUtility.FromJson<Tournaments.TournamentId>(Encryption.ReadEncrypted<string>(Tournaments.Instance.RewardsKey, null));
                if (tournament != null)
                {
                    // Zero shards, meaning myRank fits no bracket, picks the no-reward text.
                    int reward = GetRewardsFromBrackets(tournament.rewards);
                    if (reward == 0)
                    {
                        leaveButtonText.text = noRewardText;
                    }
                    else
                    {
                        leaveButtonText.text = rewardText;
                    }
                }
            }

            SetTopPlayers(response.players.ToList());

            // -1 hides the bottom row. Otherwise it shows the name from PlayerPrefs and the local
            // current level rather than a server level.
            if (response.myRank == -1)
            {
                bottomSlot.gameObject.SetActive(false);
                dotSerparator.gameObject.SetActive(false);
            }
            else
            {
                myRank = response.myRank;
                var myName = PlayerPrefs.GetString(PlayerNameSetter.playerNameKey);
                dotSerparator.gameObject.SetActive(true);
                bottomSlot.gameObject.SetActive(true);
                SetSlotText(bottomSlot, myName, response.myRank, ManagerPack.GetManager<LevelManager>().CurrentLevel.LevelNumber, response.myCountry, true);
            }
        }

        /// <summary>
        /// Takes the first bracket whose maxRank is at least myRank, so brackets must ascend; with
        /// maxRanks 1, 3, 10, rank 5 picks the third. No match gives 0.
        /// </summary>
        private int GetRewardsFromBrackets(Tournaments.Reward[] rewards)
        {
            Tournaments.Reward reward = null;
            foreach (var bracket in rewards)
            {
                if (myRank <= bracket.maxRank)
                {
                    reward = bracket;
                    break;
                }
            }

            if (reward == null)
            {
                return 0;
            }

            return reward.shards;
        }

        private void ClaimRewardReturn(int shards)
        {
            Tournaments.Instance.EndTournament(true);
            Analytics.Instance.TournamentEnd(myRank, shards, numberOfPlayers);
        }

        /// <summary>
        /// With no stored record the tournament still ends with 0 shards and nothing is dropped;
        /// otherwise it ends before the shards drop.
        /// </summary>
        public void ClaimReward()
        {
            var tournament = JsonUtility.FromJson<Tournaments.TournamentId>(Encryption.ReadEncrypted<string>(Tournaments.Instance.RewardsKey, null));
            if (tournament == null)
            {
                ClaimRewardReturn(0);
                return;
            }

            int shardReward = GetRewardsFromBrackets(tournament.rewards);
            ClaimRewardReturn(shardReward);
            AlternateDropper.Instance.DropMulti(shardReward, myRank.ToString(), "tournament-reward");
        }

        /// <summary>
        /// Duplicate sprite names make Add throw. The list is cleared because only the dictionary
        /// is read afterward.
        /// </summary>
        private void Awake()
        {
            countryNameToFlag = new Dictionary<string, Sprite>();
            foreach (var sprite in countrySprites)
            {
                countryNameToFlag.Add(sprite.name, sprite);
            }
            countrySprites.Clear();
        }

        private void Start()
        {
            leaderboardSlots = new List<LeaderboardSlot>();
            for (int i = 0; i < 50; i++)
            {
                var slotObject = Instantiate(leaderboardSlotPrefab, leaderboardSlotParent, false);
                leaderboardSlots.Add(slotObject.GetComponent<LeaderboardSlot>());
            }

            // Moving these after the 50 new slots keeps the separator and the player's own row at
            // the end of the list.
            dotSerparator.SetAsLastSibling();
            bottomSlot.transform.SetAsLastSibling();
        }

        private void OnEnable()
        {
            if (Tournaments.Instance.GetTournamentId() != string.Empty)
            {
                StartCoroutine(CheckLeaderboard());
            }

            // The stored endTime is read as DateTime ticks.
            var current = JsonUtility.FromJson<Tournaments.TournamentId>(Encryption.ReadEncrypted<string>(Tournaments.Instance.RewardsKey));
            endTime = new DateTime(current.endTime);
            StartCoroutine(Countdown());
        }

        /// <summary>
        /// Before the end time it hides the leave button and formats the remaining time, e.g. 1 h 0
        /// m 5 s shows "01h  05s", since zero hours or minutes become a space. Hours come from
        /// TotalHours, so 26 hours shows "26h". After the end it refetches every 2 s until the
        /// leave button is active, then shows "DONE!".
        /// </summary>
        IEnumerator Countdown()
        {
            while (true)
            {
                if (Time.ServerNow > endTime)
                {
                    do
                    {
                        StartCoroutine(CheckLeaderboard());
                        yield return new WaitForSeconds(2);
                    } while (!leaveButton.gameObject.activeInHierarchy);
                    timer.text = "DONE!";
                    yield break;
                }

                leaveButton.SetActive(false);
                var time = endTime - Time.ServerNow;
                int hrs = (int)time.TotalHours;
                int mins = time.Minutes;
                int secs = time.Seconds;
                var hourFormat = (hrs != 0) ? "{0:00}h " : " ";
                var minsFormat = (mins != 0) ? "{1:00}m " : " ";
                var secsFormat = "{2:00}s";
                timer.text = string.Format(hourFormat + minsFormat + secsFormat, hrs, mins, secs);

                yield return new WaitForSeconds(1);
            }
        }
    }
}
