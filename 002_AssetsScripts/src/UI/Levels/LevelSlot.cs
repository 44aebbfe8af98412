/*
 * Displays one level slot. Awake finds the child Text and Button, setting Level writes the number
 * into that text, and Background replaces the image's sprite.
 */
namespace Assets.Scripts.UI.Levels {
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Events;

	using Assets.Scripts.UI.Scroller;

	public class LevelSlot : MonoBehaviour {
		[SerializeField]
		private Image background;
		private int level;
		private Text text;

		public Button Button { get; private set; }

		public int Level {
			get {
				return level;
			}

			set {
				level = value;
				// This needs Awake to have found the child Text first.
				text.text = value.ToString();
			}
		}

		public Sprite Background {
			set {
				background.sprite = value;
			}
		}

		private void Awake() {
			text = GetComponentInChildren<Text>();
			Button = GetComponentInChildren<Button>();
		}
	}
}
