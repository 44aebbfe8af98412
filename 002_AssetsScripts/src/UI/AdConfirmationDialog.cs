/*
 * Shows a confirmation panel for a pickup reward; confirming plays a rewarded video ad, and a
 * finished ad runs the caller's confirm action. Ad results, cancels and timeouts only set flags
 * that Update acts on, invoking the reward first and then Cleanup. Cleanup unpauses enemy time,
 * clears the callbacks and hides the panel and load screen. Only one dialog is open at a time, and
 * the static ShowDialog goes through the instance set in Awake.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Dorlezo.Audio;
using Dorlezo.Player;
using Assets.Scripts.Pickups;
using Assets.Scripts.UI.ColorTools;
using Dorlezo.Managers;
using UnityEngine.Advertisements;

namespace Assets.Scripts.UI {
	public class AdConfirmationDialog : MonoBehaviour {
		[SerializeField]
		private string androidGameId;

		[SerializeField]
		private string iosGameId;
		
		[SerializeField]
		private Transform m_root;

		[SerializeField]
		private Image m_provider;

		[SerializeField]
		private Text m_rewardAmount;

		[SerializeField]
		private Text m_rewardName;

		[SerializeField]
		private ColorThemeApply themeApplicator;

		[SerializeField]
		private Image icon;

		[SerializeField]
		private Button m_confirmButton;

		[SerializeField]
		private Button[] m_cancelButtons;

		[SerializeField]
		private string m_heyzapPublisherId;

		[SerializeField]
		private GameObject loadScreen;

		[SerializeField]
		private float loadTimeout;

		private string gameId;

		private Action m_onConfirm;
		private Action m_onCancel;

		private bool m_showing = false;

		private bool started;

		private ShowOptions options;

		private bool giveReward;

		private bool doCleanup;

		private static AdConfirmationDialog Instance {
			get; set;
		}

		public static void ShowDialog (Sprite provider, PickupDefinition pickup, Action onConfirm, Action onCancel) {
			Instance._ShowDialog(provider, pickup, onConfirm, onCancel);
		}

		public void Awake() {
			gameId = androidGameId;
			if(!Advertisement.isInitialized) {
				Advertisement.Initialize(gameId);
			}
			options = new ShowOptions {
				resultCallback = RewardAdCallback
			};
			Instance = this;
			m_confirmButton.onClick.AddListener(Confirm);
			foreach (Button button in m_cancelButtons) {
				button.onClick.AddListener (Cancel);
			}
			// Setting the flag here makes the first Update run Cleanup, so the panel and load
			// screen start hidden and enemy time starts unpaused.
			doCleanup = true;
			// A prestige runs Cleanup directly, which closes any open dialog and drops its
			// callbacks.
			PlayerManager.OnPrestige.Event += Cleanup;
		}

		private void _ShowDialog (Sprite provider, PickupDefinition pickup, Action onConfirm, Action onCancel) {
			if (m_showing) {
				Debug.LogWarning ("Confirmation Dialog is already open.");
				return;
			}
			m_onConfirm = onConfirm;
			m_onCancel = onCancel;
			m_provider.sprite = provider;
			m_rewardName.text = pickup.Name + "?";
			m_rewardAmount.text = pickup.DisplayName;
			themeApplicator.Apply(pickup.Theme);
			icon.sprite = pickup.Icon;
			m_root.gameObject.SetActive(true);
			m_showing = true;
		}

		private void Confirm () {
			m_root.gameObject.SetActive(false);
			// Stopping coroutines first means only one ad-loading loop runs at a time.
			StopAllCoroutines();
			StartCoroutine(TryShowingReward());
		}

		public void RewardAdCallback(ShowResult result)
		{
			// Only a finished ad grants the reward; any other result still cleans up without
			// calling confirm.
			if(result == ShowResult.Finished) {
				
				giveReward = true;
			}
			doCleanup = true;
		}

		IEnumerator TryShowingReward() {
			loadScreen.SetActive(true);
			EnemyManager.PauseTime = true;
			var startTime = Time.time;
			// The elapsed time is read before each half-second wait and checked after it. With
			// loadTimeout 3, the reading of 3.0 passes and the reading of 3.5 fails after one more
			// wait, so the loop gives up about 4 seconds in.
			while(!Advertisement.IsReady("rewardedVideo")) {
				var time = Time.time - startTime;
				yield return new WaitForSeconds(0.5f);
				if(time > loadTimeout) {
					doCleanup = true;
					yield break;
				}
			}
			Advertisement.Show("rewardedVideo", options);
		}

		private void Cleanup() {
			EnemyManager.PauseTime = false;
			m_showing = false;
			m_onConfirm = null;
			m_onCancel = null;
			loadScreen.SetActive(false);
			m_root.gameObject.SetActive(false);
		}

		private void Cancel () {
			if (m_onCancel != null) {
				m_onCancel.Invoke();
			} else {
				Debug.LogWarning ("Action is null. Could not propagate cancel");
			}
			doCleanup = true;
		}

		private void Update() {
			if(giveReward) {
				giveReward = false;
				if (m_onConfirm != null) {
					m_onConfirm.Invoke();
				} else {
					Debug.LogWarning ("Action is null. Could not propagate reward.");
				}
			}
			if(doCleanup) {
				doCleanup = false;
				Cleanup();
			}
		}
	}
}
