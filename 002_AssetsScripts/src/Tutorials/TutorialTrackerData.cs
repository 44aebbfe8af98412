using Assets.Scripts.Management;
using Dorlezo.Tutorials;
using UnityEngine;

namespace Assets.Scripts.Tutorials {
	/// <summary>
	/// Tutorial tracker data with serializable array
	/// </summary>
	public class TutorialTrackerData : ManagerData, ITutorialTrackerData {
		[SerializeField]
		private TutorialDefinition[] tutorials;

		/// <summary>
		/// Exposes the serialized definitions through the interface the tracker reads.
		/// </summary>
		public ITutorialDefinition[] Tutorials {
			get { return tutorials; }
		}
	}
}
