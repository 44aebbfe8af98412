/*
 * Drives an Animator bool between open and closed. onOpen or onClose fires at once, and onClosed
 * fires only after animationTime if the toggle is still closed. The Animator stays disabled
 * between transitions.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.UI {
	public class AnimationToggle : MonoBehaviour {
		[SerializeField]
		private string parameter;

		[SerializeField]
		private float animationTime;

		[SerializeField]
		private Animator anim;

		[SerializeField]
		private UnityEvent onOpen;

		[SerializeField]
		private UnityEvent onClose;

		[SerializeField]
		private UnityEvent onClosed;

		private bool state;

		private void OnEnable() {
			state = false;
			onClose.Invoke();
			onClosed.Invoke();
		}

		public void ToggleState() {
			SetState(!state);
		}

		public void SetState(bool newState) {
			if(state == newState) {
				return;
			}
			anim.enabled = true;
			state = newState;
			anim.SetBool(parameter, state);
			if(state) {
				onOpen.Invoke();
			} else {
				onClose.Invoke();
			}
			// Restarting the timer means that closing and then reopening within animationTime
			// never fires onClosed.
			StopAllCoroutines();
			StartCoroutine(AnimTimer());
		}

		IEnumerator AnimTimer() {
			yield return new WaitForSeconds(animationTime);
			anim.enabled = false;
			if(!state) {
				onClosed.Invoke();
			}
		}
	}
}
