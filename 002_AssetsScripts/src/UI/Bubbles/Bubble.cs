using Dorlezo.Util;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Bubbles
{
	/// <summary>
	/// The bubble is an interactive object that has a push effect, tracks attention, and various other information.
	/// </summary>
	public class Bubble : MonoBehaviour
	{
		#region INSPECTOR_VARIABLES
		[SerializeField] private Assets.Scripts.Utilities.BubbleTracker m_bubble_tracker;
		[SerializeField] private Button m_button;
		#endregion //INSPECTOR_VARIABLES

		/// <summary>
		/// Tracks whether the bubble is already showing, so that repeated Show calls report to the
		/// tracker only once per visible period.
		/// </summary>
		private bool m_shown;

		public Button Button { get { return m_button; } }
		public Assets.Scripts.Utilities.BubbleTracker Tracker { get { return m_bubble_tracker; } }

		public virtual void Show()
		{
			gameObject.SetActive(true);
			if (!m_shown)
			{
				// The tracker is notified only on the hidden-to-shown transition. Hide resets the
				// flag, so each fresh appearance counts once.
				m_bubble_tracker.Shown();
			}
			m_shown = true;
		}

		public virtual void Hide()
		{
            gameObject.SetActive(false);
			m_shown = false;
        }
    }
}
