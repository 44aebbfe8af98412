using Assets.Scripts.UI.ColorTools;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
	/// <summary>
	/// Drives a single shared button through the boss-fight states (fight, leave, resume, exit).
	/// Each show call swaps in one ButtonData set, so only one state's listener is ever attached at
	/// a time.
	/// </summary>
	public class BossButtons : MonoBehaviour
	{
		//--------------------------------------------------------------------------------	
		/// <summary>
		/// Simple class to hold onClick function and string of text for button.
		/// </summary>
		[Serializable]
		public class ButtonData
		{
			public ColorThemeDefinition color;
			public string m_text;
			public UnityEngine.Events.UnityEvent m_onClick;
		}

		//--------------------------------------------------------------------------------	
		#region INSPECTOR_VARIABLES
		/// <summary>
		/// Actual unity button for boss battle operations
		/// </summary>
		[SerializeField] private Button m_button;
		/// <summary>
		/// Settings to show for button when a fight should be started.
		/// </summary>
		[SerializeField] private ButtonData m_fightBossData;
		/// <summary>
		/// Settings to show for button when a fight should be left.
		/// </summary>
		[SerializeField] private ButtonData m_leaveBossData;
		/// <summary>
		/// Settings to show for a button when a fight should be resumed.
		/// </summary>
		[SerializeField] private ButtonData m_resumeData;
		/// <summary>
		/// Settings to show for a button when a fight should be exited.
		/// </summary>
		[SerializeField] private ButtonData m_exitData;
		/// <summary>
		/// Graphic for changing color to correspond with messages.
		/// </summary>
		[SerializeField] private ColorThemeApply graphic;
		/// <summary>
		/// Message to show on the current button.
		/// </summary>
		[SerializeField] private Text message;
		#endregion //INSPECTOR_VARIABLES
		//--------------------------------------------------------------------------------	

		/// <summary>
		/// Set the button to be hidden.
		/// </summary>
		public void hide()
		{
			// The listeners are removed as well as the object being hidden, so a stale action
			// cannot fire if the button is reactivated by other means.
			m_button.gameObject.SetActive(false);
			m_button.onClick.RemoveAllListeners();
			message.text = string.Empty;
		}

		/// <summary>
		/// Fills in all fields on the button with the assigned data.
		/// </summary>
		/// <param name="data">Button information to apply to the button.</param>
		private void applyData(ButtonData data)
		{
			// Listeners are cleared first so that switching state replaces the previous action
			// rather than stacking it. Without this, one click would fire several states'
			// handlers.
			m_button.onClick.RemoveAllListeners();
			// The wrapper reads data.m_onClick when the click happens, so listeners added to that
			// UnityEvent later still fire.
			m_button.onClick.AddListener(delegate { data.m_onClick.Invoke(); });
			graphic.Apply(data.color);
			message.text = data.m_text;
			// Activation comes last, so the button is never visible with the previous state's
			// text, colour or listener.
			m_button.gameObject.SetActive(true);
		}

		//--------------------------------------------------------------------------------	
		#region INTERFACE
		/// <summary>
		/// Display a button to fight a boss.
		/// </summary>
		public void showFight()
		{
			applyData(m_fightBossData);
		}

		/// <summary>
		/// Display a button to leave the area that holds a boss.
		/// </summary>
		public void showLeave()
		{
			applyData(m_leaveBossData);
		}

		/// <summary>
		/// Display a button to resume a boss fight.
		/// </summary>
		public void showResume()
		{
			applyData(m_resumeData);
		}

		/// <summary>
		/// Display a button to exit a fight.
		/// </summary>
		public void showExit()
		{
			applyData(m_exitData);
		}
		#endregion //INTERFACE
		//--------------------------------------------------------------------------------	

	}
}
