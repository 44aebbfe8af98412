/*
 * Fires inspector-assigned UnityEvents as one tutorial changes state. whileOnState fires once at
 * game start for the current state and again on every change, while onChange fires only on
 * changes. Before each invoke, persistent targets that are tutorial listeners, such as Pointer,
 * receive this definition.
 */
using System;
using Dorlezo.Management;
using Dorlezo.Tutorials;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Tutorials {
	public class TutorialStateTrigger : MonoBehaviour {

		[SerializeField]
		private TutorialDefinition tutorialDefinition;

		[SerializeField]
		private TutorialEvents onChange;

		[SerializeField]
		private TutorialEvents whileOnState;

		private Tutorial tutorial;

		/// <summary>
		/// The handler is kept in a field so that OnDestroy can remove the same delegate instance
		/// that Init added.
		/// </summary>
		private Action<TutorialState> onStateChange;

		void Awake() {
			GameManager.OnGameStart += Init;
		}

		void OnDestroy() {
			GameManager.OnGameStart -= Init;
			if(tutorial != null) {
				tutorial.OnStateChange.Event -= onStateChange;
			}
		}

		void Init() {
			var tracker = ManagerPack.GetManager<TutorialTracker>();
			tutorial = tracker.GetTutorial(tutorialDefinition);
			tutorial.OnStateChange.Event += onStateChange = state => {
				TriggerEvents(state, onChange);
				TriggerEvents(state, whileOnState);
			};
			TriggerEvents(tutorial.State, whileOnState);
		}

		void TriggerEvents(TutorialState state, TutorialEvents events) {
			switch(state) {
				case TutorialState.Pending:
					CallTutorialEvent(events.pending);
					break;
				case TutorialState.Progressing:
					CallTutorialEvent(events.progressing);
					break;
				case TutorialState.Complete:
					CallTutorialEvent(events.complete);
					break;
				default:
					// Any state other than the three handled ones throws instead of being ignored.
					throw new ArgumentOutOfRangeException("state", state, null);
			}
		}

		void CallTutorialEvent(UnityEvent target) {
			for(int i = 0; i < target.GetPersistentEventCount(); i++) {
				var listener = target.GetPersistentTarget(i) as TutorialDefinitionListener;
				if(listener != null) {
					listener.Tutorial = tutorialDefinition;
				}
			}
			// An exception from a listener is logged with this object as context, then rethrown as
			// a new exception naming the tutorial, so callers further up also see it.
			try {
				target.Invoke();
			} catch(Exception exc) {
				Debug.LogException(exc, gameObject);
				throw new Exception("Error triggering tutorial '" + tutorialDefinition.Name + "' for event: " + target);
			}
		}
	}

	[Serializable]
	public class TutorialEvents {
		public UnityEvent pending;

		public UnityEvent progressing;

		public UnityEvent complete;
	}
}
