/*
 * Wraps Unity's Social API over the Google Play Games platform for sign-in, leaderboard scores and
 * the leaderboard and achievement screens. Init activates the platform. The instance only supplies
 * the two serialized leaderboard ids, so score reporting needs its Awake to have run. Scores
 * reported before sign-in wait in a coroutine until the user is authenticated.
 */
using System;
using System.Collections;
using Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

namespace NordeVex.SocialUtils
{
	public class SocialWrapper : MonoBehaviour
	{
		[SerializeField]
		private String prestige_id;
		[SerializeField]
		private String level_id;

		private static SocialWrapper Instance { get; set; }

		private void Awake()
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}

		public static bool Authenticated { get { return Social.localUser.authenticated; } }

		public static void Init()
		{
			PlayGamesPlatform.Activate();
		}

		public static void Authenticate(Action<bool> callback)
		{
			Debug.Log("Trying to authenticate " + Social.localUser.userName + " with callback: " + callback);
			// A null callback is replaced with an empty one so both branches below can invoke it.
			if (callback == null) callback += (bool result) => { };
			if (!Authenticated)
			{
				Debug.Log("Not authenticated, authenticating");
				Social.localUser.Authenticate(callback);
			}
			else
			{
				Debug.Log("Already authenticated! :D");
				callback(true);
			}
		}

		public static void ReportPrestigeScore(int prestige_count)
		{
			ReportScore(prestige_count, Instance.prestige_id);
		}

		public static void ReportLevelScore(int level_count)
		{
			ReportScore(level_count, Instance.level_id);
		}

		private static void ReportScore(int value, string id)
		{
			if (!Social.Active.localUser.authenticated)
			{
				PermaTime.PermaCoroutine(WaitForAuth(value, id));
				return;
			}
			Social.ReportScore(value, id, (b) => { });
		}

		private static IEnumerator WaitForAuth(int value, string id)
		{
			// Polls once a second with no time limit; it is started through
			// PermaTime.PermaCoroutine because the caller is static.
			while (!Social.Active.localUser.authenticated)
			{
				yield return new WaitForSeconds(1f);
			}
			Social.ReportScore(value, id, (b) => { });
		}

		public static void ShowLeaderboardUI(bool force_login)
		{
			if (Authenticated)
			{
				Social.ShowLeaderboardUI();
			}
			else if (force_login)
			{
				// If sign-in fails or is declined, nothing is shown.
				Authenticate((bool b) =>
				{
					if (b)
					{
						Social.ShowLeaderboardUI();
					}
				});
			}
		}

		public static void ShowAcheivementUI(bool force_login)
		{
			if (Authenticated)
			{
				Social.ShowAchievementsUI();
			}
			else if (force_login)
			{
				Authenticate((bool b) =>
				{
					if (b)
					{
						Social.ShowAchievementsUI();
					}
				});
			}
		}
	}
}
