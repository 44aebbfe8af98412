/*
 * Stores one tutorial's settings as an asset: what starts it, whether it starts at once, which
 * tutorial follows it, its title and description, and whether it blocks. All of them are exposed
 * read-only through the ITutorialDefinition properties.
 */
using Assets.Scripts.EventTracking;
using Assets.Scripts.Utilities;
using Dorlezo;
using Dorlezo.EventTracking;
using Dorlezo.Tutorials;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Tutorials {
	/// <summary>
	/// A tutorial definition.
	/// </summary>
	[CreateAssetMenu(menuName="Data/Tutorial")]
	public class TutorialDefinition : SerializableObject, ITutorialDefinition {
		[SerializeField]
		private EventTriggerData startTrigger;

		[SerializeField]
		private bool startImmediately;

		[SerializeField]
		private TutorialDefinition chainTutorial;

		[SerializeField]
		private string title;

		[SerializeField]
		private string description;

		[SerializeField]
		private bool blockingTutorial;

		/// <summary>
		/// The key is the asset's Name, so two definitions with the same name share a key.
		/// </summary>
		public string Key {
			get { return Name; }
		}

		public bool StartImmediately {
			get { return startImmediately; }
		}

		public IEventTriggerData StartTrigger {
			get { return startTrigger; }
		}

		public ITutorialDefinition ChainTutorial {
			get { return chainTutorial; }
		}

		public bool BlockingTutorial {
			get { return blockingTutorial; }
		}

		public string Title {
			get { return title; }
		}

		public string Description {
			get { return description; }
		}

		/// <summary>
		/// For example, a definition named Intro prints as "Intro Tutorial", the text used in
		/// TutorialAdvancement's assertion message.
		/// </summary>
		public override string ToString() {
			return Name + " Tutorial";
		}
	}
}
