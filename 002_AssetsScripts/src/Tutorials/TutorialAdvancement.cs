/*
 * Looks up one tutorial from the tracker at game start and advances it on request, never past
 * completion.
 */
using Dorlezo.Management;
using Dorlezo.Tutorials;
using Dorlezo.Util;
using UnityEngine;

namespace Assets.Scripts.Tutorials {
	public class TutorialAdvancement : MonoBehaviour {
		[SerializeField]
		private TutorialDefinition tutorialDefinition;

		[SerializeField]
		private bool onlyComplete;

		private TutorialTracker tracker;

		private Tutorial tutorial;

		void Awake() {
			GameManager.OnGameStart += Init;
		}

		void Init() {
			Assert.NotNull(tutorialDefinition, "Definition not set");
			tracker = ManagerPack.GetManager<TutorialTracker>();
			tutorial = tracker.GetTutorial(tutorialDefinition);
			Assert.NotNull(tutorial, "No tutorial found for " + tutorialDefinition);
		}

		public void Advance() {
			if(tutorial == null) {
				Debug.LogWarning("Tutorial null!", gameObject);
				// If the tutorial has not been looked up yet, for example when Advance runs before
				// game start, it is fetched here first.
				Init();
			}
			if(tutorial.State == TutorialState.Complete) {
				return;
			}
			// With onlyComplete set, a Pending tutorial is left alone, so only a tutorial that is
			// already Progressing is moved.
			if(onlyComplete && tutorial.State != TutorialState.Progressing) {
				return;
			}
			tracker.Advance(tutorial);
		}
	}
}
