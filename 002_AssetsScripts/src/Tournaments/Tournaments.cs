using System;
using System.Collections;
using System.Collections.Generic;
using NordeVex.Encryption;
using NordeVex.Sceptre;
using Assets.Scripts.Management;
using Assets.Scripts.Notifications;
using Dorlezo.EventTracking;
using Dorlezo.Managers;
using Dorlezo.Management;
using Dorlezo.Player;
using Dorlezo.Timing;
using Dorlezo.Util;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Assets.Scripts.Tournaments {
	/// <summary>
	/// The server-side tournament processing
	/// </summary>
	public class Tournaments : MonoBehaviour {
		/// <summary>
		/// Gets the instance of the tournament processer
		/// </summary>
		/// <value>The instance of tournament.</value>
		public static Tournaments Instance { get; private set; }

		/// <summary>
		/// The username input field for registering a given URL
		/// </summary>
		[SerializeField]
		private InputField usernameField;

		/// <summary>
		/// The bubble that links us to the tournaments
		/// </summary>
		[SerializeField]
		private GameObject tournamentBubble;

		/// <summary>
		/// The current event key.
		/// </summary>
		[SerializeField]
		private string currentEventKey;

		/// <summary>
		/// The last event key.
		/// </summary>
		[SerializeField]
		private string lastEventKey;

		/// <summary>
		/// The rewards key.
		/// </summary>
		[SerializeField]
		private string rewardsKey;

		/// <summary>
		/// The end time key.
		/// </summary>
		[SerializeField]
		private string endTimeKey;

		/// <summary>
		/// The claimed rewards key.
		/// </summary>
		[SerializeField]
		private string claimedRewardsKey;

		/// <summary>
		/// This is the key for the userID that we use
		/// </summary>
		[SerializeField]
		private string userKey;

		/// <summary>
		/// The key for the current joined tournament that we are in.
		/// </summary>
		[SerializeField]
		private string tournamentKey;

		[SerializeField]
		private string canSendKey;

		[SerializeField]
		private string url;

		/// <summary>
		/// Gets the URL.
		/// </summary>
		/// <value>The URL.</value>
		public string Url {
			get { return url; }
		}

		[SerializeField]
		private Notification eventStartNotification;

		[SerializeField]
		private Notification eventEndNotification;

		/// <summary>
		/// Gets the rewards key.
		/// </summary>
		/// <value>The rewards key.</value>
		public string RewardsKey {
			get { return rewardsKey; }
		}

		/// <summary>
		/// Gets the user key.
		/// </summary>
		/// <value>The user key.</value>
		public string UserKey {
			get { return userKey; }
		}

		/// <summary>
		/// Gets the tournament key.
		/// </summary>
		/// <value>The tournament key.</value>
		public string TournamentKey {
			get { return tournamentKey; }
		}

		/// <summary>
		/// Gets the end of the current tournament if there be one.
		/// </summary>
		/// <returns>The end time.</returns>
		public DateTime GetEndTime() {
			// An empty stored string yields null from JsonUtility, which maps to
			// DateTime.MinValue; endTime holds ticks stamped when the tournament is joined.
			var tournament = JsonUtility.FromJson<TournamentId>(PlayerPrefs.GetString(endTimeKey));
			return tournament == null ? DateTime.MinValue : new DateTime(tournament.endTime);
		}

		/// <summary>
		/// Gets my player identifier
		/// </summary>
		/// <returns>the player's identifier</returns>
		public string GetUserId() {
			// The identifier is created once on first use and persisted, so every later request
			// reuses the same value.
			var userId = Encryption.ReadEncrypted<string>(userKey);
			if (userId == null) {
				userId = Guid.NewGuid().ToString();
				Encryption.WriteEncrypted(userKey, userId);
			}
			return userId;
		}

		/// <summary>
		/// Gets the tournament ID we're currently in.
		/// </summary>
		/// <returns>The tournament identifier.</returns>
		public string GetTournamentId() {
			return PlayerPrefs.HasKey(tournamentKey) ? PlayerPrefs.GetString(tournamentKey) : string.Empty;
		}

		/// <summary>
		/// Requests to join the tournament
		/// </summary>
		public void JoinTournament() {
			// Joining is deferred until the next prestige; the bubble stays hidden until the join
			// request succeeds.
			tournamentBubble.SetActive(false);
			PlayerManager.OnPrestige.Event += OnPrestige;
		}
		void OnPrestige() {
			StartCoroutine(JoinCoroutine());
			// Unsubscribing here makes the join fire for a single prestige only.
			PlayerManager.OnPrestige.Event -= OnPrestige;
		}

		private IEnumerator JoinCoroutine() {
			// Clears any previous tournament state and level listener before the new join is
			// stored.
			Cleanup(true);
			// The count has already advanced for the prestige that triggered the join, so one is
			// subtracted to report the prestige being left.
			var prestigeNumber = ManagerPack.GetManager<PlayerManager>().PrestigeCount - 1;
			var data = new Dictionary<string, string> {
				{"playerId", GetUserId()},
				{"prestigeNumber", $"{prestigeNumber}"},
				{"playerName", usernameField.text},
				{"key", "join-tournament"}
			};

			var query = Craptography.Query(url, data);
			// Create an UnityWebRequest and send it
			var www = UnityWebRequest.Get(query);
			yield return www.Send();

			// Parse response
			if (www.isError) {
				// A network failure ends the tournament and hides the bubble so that a half-joined
				// state is not left behind.
				EndTournament(true);
				yield break;
			}
			var tournament = JsonUtility.FromJson<TournamentId>(www.downloadHandler.text);
			if (tournament == null) {
				yield break;
			}
			// The end is fixed against server time, e.g. 3600 seconds remaining at server noon
			// gives an end of 13:00 in ticks.
			var endDate = Dorlezo.Timing.Time.ServerNow + TimeSpan.FromSeconds(tournament.timeRemaining);
			tournament.endTime = endDate.Ticks;

			Encryption.WriteEncrypted(rewardsKey, JsonUtility.ToJson(tournament));
			// Zero marks rewards as unclaimed, which keeps the bubble visible in the poll loop.
			PlayerPrefs.SetInt(claimedRewardsKey, 0);
			PlayerPrefs.SetString(endTimeKey, JsonUtility.ToJson(tournament));
			PlayerPrefs.SetString(currentEventKey, tournament.eventId);
			PlayerPrefs.SetString(tournamentKey, tournament.tournamentId);
			LevelManager.m_level_completed.Event += OnLevelChanged;
			tournamentBubble.SetActive(true);
			// The starting level is reported at once so the server has a value before any level is
			// completed.
			SendLevel(1);
			dontEnableBubble = false;

			// Success!
			Analytics.Instance.TournamentStart();
		}

		private void Cleanup(bool removeKey) {
			LevelManager.m_level_completed.Event -= OnLevelChanged;
			if (!removeKey) {
				return;
			}
			// One marks rewards as handled; the poll loop treats only zero as unclaimed.
			PlayerPrefs.SetInt(claimedRewardsKey, 1);
			Encryption.WriteEncrypted(rewardsKey, string.Empty);
			PlayerPrefs.SetString(endTimeKey, string.Empty);
			PlayerPrefs.SetString(tournamentKey, string.Empty);
		}

		/// <summary>
		/// Ends the tournament.
		/// </summary>
		/// <param name="removeKey">If set to <c>true</c> remove key.</param>
		public void EndTournament(bool removeKey) {
			Cleanup(removeKey);
			tournamentBubble.SetActive(false);
			dontEnableBubble = true;
			// Recording the ended event stops the poll loop from showing the bubble again for the
			// same event.
			PlayerPrefs.SetString(lastEventKey, PlayerPrefs.GetString(currentEventKey));
		}

		/// <summary>
		/// Listener for level changes.
		/// </summary>
		/// <param name="level">Level.</param>
		public void OnLevelChanged(Dorlezo.Levels.ILevel level) {
			// The reported value is one above the completed level's number, matching the 1 that is
			// sent on join.
			SendLevel(level.LevelNumber + 1);
		}

		/// <summary>
		/// Helper function for sending a level through a webrequest.
		/// </summary>
		/// <param name="level">Level.</param>
		private void SendLevel(int level) {
			// Create the post parameters
			var parameters = new Dictionary<string, string> {
				{"playerId", GetUserId()},
				{"tournamentId", GetTournamentId()},
				{"key", "level-update"},
				{"levelNumber", level.ToString()}
			};

			// Create an UnityWebRequest and send it
			var www = UnityWebRequest.Get(Craptography.Query(url, parameters));
			// The response is not awaited or read; a failed update is silently lost.
			www.Send();
		}

		/// <summary>
		/// Checks whether the last joined tournament is still running.
		/// </summary>
		private IEnumerator CheckLastTournament() {
			var tournamentId = GetTournamentId();
			// With no stored tournament there is nothing to check, but the poll loop still has to
			// be released.
			if (string.IsNullOrEmpty(tournamentId)) {
				gotResponse = true;
				yield break;
			}
			UnityWebRequest www;
			do {
				var data = new Dictionary<string, string> {
					{"tournamentId", tournamentId},
					{"key", "is-tournament-running"}
				};
				www = UnityWebRequest.Get(Craptography.Query(url, data));
				yield return www.Send();

				if (www.isError) {
					Debug.Log("Check last error: " + www.error);
					yield return new WaitForSeconds(5);
				}
			} while (www.isError);
			var tournament = JsonUtility.FromJson<IsRunning>(www.downloadHandler.text);
			if (tournament == null) {
				gotResponse = true;
				yield break;
			}
			Debug.Log("Check last response: " + www.downloadHandler.text);
			if (tournament.isRunning) {
				LevelManager.m_level_completed.Event += OnLevelChanged;
			} else {
				// Stored keys are cleared only when the server says the tournament no longer
				// exists; a finished but existing one keeps them.
				EndTournament(!tournament.doesExist);
			}
			gotResponse = true;
		}

		private bool dontEnableBubble;
		private bool gotResponse;
		/// <summary>
		/// Checks the tournaments.
		/// </summary>
		/// <returns>The for tournaments.</returns>
		private IEnumerator CheckForTournament() {
			// Polling starts only after the last-tournament check has settled the stored state.
			while (!gotResponse) {
				yield return new WaitForSeconds(1);
			}
			if (!PlayerPrefs.HasKey(lastEventKey)) {
				PlayerPrefs.SetString(lastEventKey, string.Empty);
			}
			if (!PlayerPrefs.HasKey(claimedRewardsKey)) {
				// Minus one means no reward record yet, distinct from 0 (unclaimed) and 1
				// (handled).
				PlayerPrefs.SetInt(claimedRewardsKey, -1);
			}
			if (!PlayerPrefs.HasKey(endTimeKey)) {
				PlayerPrefs.SetString(endTimeKey, string.Empty);
			}
			if (!PlayerPrefs.HasKey(currentEventKey)) {
				PlayerPrefs.SetString(currentEventKey, string.Empty);
			}
			

			while (true) {
				var prestigeNumber = ManagerPack.GetManager<PlayerManager>().PrestigeCount;
				var data = new Dictionary<string, string> {
					{"prestigeNumber", $"{prestigeNumber}"},
					{"key", "is-event-running"}
				};
				var query = Craptography.Query(url, data);
				// Create an UnityWebRequest and send it
				var www = UnityWebRequest.Get(query);
				yield return www.Send();

				// Parse response
				if (www.isError) {
					// If unsuccessful...
					Debug.Log("Polling error: " + www.error);
				} else {
					var poll = JsonUtility.FromJson<EventPoll>(www.downloadHandler.text);
					if (poll == null) {
						yield return new WaitForSeconds(5);
						continue;
					}
					Debug.Log("Poll response: " + www.downloadHandler.text);
					// Success!
					if (string.IsNullOrEmpty(Encryption.ReadEncrypted<string>(rewardsKey))) {
						var tid = new TournamentId();
						tid.rewards = poll.rewards;
						Encryption.WriteEncrypted(rewardsKey, JsonUtility.ToJson(tid));
					}

					bool active = poll.isRunning || !string.IsNullOrEmpty(GetTournamentId());
					Debug.Log("1: "  + (poll.isRunning || !string.IsNullOrEmpty(GetTournamentId())));
					active = active && poll.eventId != PlayerPrefs.GetString(lastEventKey);
					Debug.Log("2: " + (poll.eventId != PlayerPrefs.GetString(lastEventKey)));
					active = active && !dontEnableBubble;
					Debug.Log("3: " + (!dontEnableBubble));
					// Players holding 100000 or more premium currency are not offered new events.
					active = active && Bank.Instance.Premium < 100000;
					Debug.Log("4: " + (Bank.Instance.Premium < 100000));
					// Unclaimed rewards override every earlier condition so the player can always
					// reach them.
					active = active || PlayerPrefs.GetInt(claimedRewardsKey) == 0;
					Debug.Log("5: " + (PlayerPrefs.GetInt(claimedRewardsKey) == 0));
					// Notices fire only on a change of visibility, and only for an event the
					// player has not yet joined (start) or the one they joined (end).
					if (active && !lastActive && PlayerPrefs.GetString(currentEventKey) != poll.eventId) {
						var note = new Notification(eventStartNotification);
						NotificationManager.Enqueue(note);
					} else if (lastActive && !active && PlayerPrefs.GetString(currentEventKey) == poll.eventId) {
						var note = new Notification(eventEndNotification);
						NotificationManager.Enqueue(note);
					}
					lastActive = active;
					tournamentBubble.SetActive(active);
				}

				// The poll repeats every 60 seconds, including after a request error.
				yield return new WaitForSeconds(60);
			}
		}



		[Serializable]
		public class TournamentId {
			public Reward[] rewards;
			public string eventId; 
			public string tournamentId;
			public long timeRemaining;
			public long endTime;
		}

		public class IsRunning {
			public bool isRunning;
			public bool doesExist;
		}

		public class EventPoll {
			public Reward[] rewards;
			public string eventId;
			public bool isRunning;
		}

		[Serializable]
		public class Reward {
			public int maxRank;
			public int shards;
		}

		public class TournamentReward {
			public int shards;
		}

		private bool lastActive;

		/// <summary>
		/// Init this instance.
		/// </summary>
		private void Init() {
			// Both checks start on game start rather than in Awake, so managers are available.
			Instance = this;
			dontEnableBubble = false;
			StartCoroutine(CheckLastTournament());
			StartCoroutine(CheckForTournament());
		}
		void Awake() {
			GameManager.OnGameStart += Init;
		}
	}
}
