/*
 * Animates a pointer onto a UI marker and keeps it on that marker every frame while pointing.
 * Pointing at a new marker while one is already shown closes the pointer, waits switchDelay, then
 * reopens it on the new marker. Its Tutorial is set from outside and is what AdvanceTutorial moves
 * forward through the TutorialTracker.
 */
using System.Collections;
using NordeVex.Sceptre;
using Dorlezo.Management;
using Dorlezo.Tutorials;
using Dorlezo.Util;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Tutorials {
	public class Pointer : MonoBehaviour, TutorialDefinitionListener {
		[SerializeField]
		private float switchDelay;

		[SerializeField]
		[Header("Mecanim")]
		private string close;

		[SerializeField]
		private string open;

		[SerializeField]
		private UnityEvent onOpen;

		private bool pointing;

		private Animator animator;

		private RectTransform currentMarker;

		void Awake() {
			animator = GetComponent<Animator>();
		}

		public void Point(RectTransform marker) {
			if(pointing) {
				StartCoroutine(SwitchSequence(marker));
			} else {
				currentMarker = marker;
				SetPosition(marker);
				animator.SetTrigger(open);
				OnDisplayNew();
				pointing = true;
			}
		}

		void Update() {
			if (pointing) {
				SetPosition(currentMarker);
			}
		}

		/// <summary>
		/// Until the delay ends, Update keeps following the old marker, because currentMarker
		/// changes only after the wait.
		/// </summary>
		IEnumerator SwitchSequence(RectTransform marker) {
			animator.SetTrigger(close);
			yield return new WaitForSeconds(switchDelay);
			currentMarker = marker;
			OnDisplayNew();
			SetPosition(marker);
			animator.SetTrigger(open);
		}

		public void Close() {
			// A switch still waiting out its delay would reopen the closed pointer.
			StopAllCoroutines();
			if (pointing) {
				animator.SetTrigger(close);
				pointing = false;
			}
			// Once Tutorial is cleared, AdvanceTutorial logs an error and returns until a new
			// definition is assigned.
			Tutorial = null;
		}

		void SetPosition(RectTransform marker) {
			var point = -marker.anchoredPosition;
			var position = marker.TransformPoint(point);
			transform.position = position;
			// The pointer also copies the marker's rotation, so a rotated marker turns the pointer
			// with it.
			transform.eulerAngles = marker.eulerAngles;
		}

		public void AdvanceTutorial() {
			if (Tutorial == null) {
				Debug.LogError("No tutorial loaded!");
				return;
			}
			var tracker = ManagerPack.GetManager<TutorialTracker>();
			var tutorial = tracker.GetTutorial(Tutorial);
			tracker.Advance(tutorial);
		}

		protected virtual void OnDisplayNew() {
			onOpen.Invoke();
		}

		public TutorialDefinition Tutorial { protected get; set; }
	}
}
